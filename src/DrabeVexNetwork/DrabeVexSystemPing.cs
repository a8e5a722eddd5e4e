/*
 * Runs the device's ping binary for a single echo, waits for it to exit, then scans its standard
 * output line by line. From that output it fills a DrabeVexPingReply with the replying host, the
 * round-trip time and any record-route entries. Whatever the output does not yield stays at
 * FromHost empty and Rtt -1. GetRtt turns the text after "time=" into milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Java.Lang;
using Java.IO;
using System.Linq;
using DrareBex.DrabeVexData;
using System.Globalization;

namespace DrareBex.DrabeVexNetwork
{
    public class DrabeVexSystemPing
    {
        private Process ipProcess;
        private const int _PING_TIMEOUT = 2;
        public DrabeVexPingReply Ping(int dest_type, string remote_host, byte ttl, bool path)
        {
            DrabeVexPingReply drabevexPingReply = new DrabeVexPingReply(dest_type);
            drabevexPingReply.FromHost = "";
            drabevexPingReply.Rtt = -1;
            try
            {
                Runtime run = Runtime.GetRuntime();
                List<string> cmd = new List<string>();
                cmd.Add("/system/bin/ping");

                cmd.AddRange(new string[] { "-c", "1" }); // 1 package echo request

                cmd.AddRange(new string[] { "-W", _PING_TIMEOUT.ToString() }); // 2 secondes pour l'echo reply

                // A ttl of 0 omits -t and leaves ping's own default.
                if (ttl > 0)
                    cmd.AddRange(new string[] { "-t", ttl.ToString() }); // valeur pour le time to live 

                if (path)
                    cmd.Add("-R"); // Log de l'adresse ip des routeurs traverses (record route) dans l'entete IP

                if (!string.IsNullOrEmpty(remote_host))
                    cmd.Add(remote_host);

                InputStreamReader isr;
                // A start or wait error returns the failed reply, so no null or old process is
                // read.
                try
                {
                     // Output is read only after the process has exited.
                     ipProcess = run.Exec(cmd.ToArray());
                    ipProcess.WaitFor();
                }
                catch (System.IO.IOException)
                { return drabevexPingReply; }
                catch (System.Exception)
                { return drabevexPingReply; }

                isr = new InputStreamReader(ipProcess.InputStream, "UTF-8");


                if (isr != null)
                {
                    BufferedReader ipReader = new BufferedReader(isr);
                    while (ipReader != null)
                    {
                        string line = ipReader.ReadLine();

                        if (line == null)
                            break;

               
                        string strKeyInitialRtt = "time=";

                        string strKeyRouterIpAddress = "\t";

                        string strKeyFromHost = "from ";

                        string strKeyFromHostTerminator = ":";

                        if (line.ToLower().Contains(strKeyFromHost))
                        {
                            int indexFromHost = line.ToLower().IndexOf(strKeyFromHost) + strKeyFromHost.Length;
                            int indexFromHostEnd = line.IndexOfAny((strKeyFromHostTerminator + " ").ToCharArray(), indexFromHost);
                            drabevexPingReply.FromHost = line.Substring(indexFromHost, indexFromHostEnd - indexFromHost);
                        }

                        // Every line holding a tab adds its text after the first tab, so Route
                        // keeps the order ping prints.
                        if(line.Contains(strKeyRouterIpAddress))
                        {
                            int indexRouter = line.IndexOf(strKeyRouterIpAddress);
                            drabevexPingReply.Route.Add(line.Substring(indexRouter+1));
                        }

                        // The text after "time=" goes to GetRtt, so "time=12.3 ms" becomes 12.3; a
                        // later matching line overwrites it.
                        if (line.Contains(strKeyInitialRtt))
                        {
                            int indexInitialRtt = line.IndexOf(strKeyInitialRtt);
                            string strRtt = line.Substring(indexInitialRtt + strKeyInitialRtt.Length);
                            drabevexPingReply.Rtt = GetRtt(strRtt);
                        }

                    }
                }
                ipProcess.WaitFor();
                ipProcess.Destroy();
                
                return drabevexPingReply;
            }
            catch (IOException)
            {
                return drabevexPingReply;
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }
        }

        public double GetRtt(string str_rtt) {
            try
            {
                double rtt = -1;
                string valueRttLabel = " ms";
                // Only text ending in " ms" is parsed; anything else, null included, keeps -1. The
                // number is cut at the first " ms" and parsed with a dot as decimal separator
                // whatever the device locale. Text that is not a number throws, and the error is
                // logged and rethrown.
                if (str_rtt != null && str_rtt.EndsWith(valueRttLabel))
                {
                    int indexRttLabel = str_rtt.IndexOf(valueRttLabel);
                    str_rtt = str_rtt.Substring(0, indexRttLabel);
                    rtt = double.Parse(str_rtt, CultureInfo.InvariantCulture);
                }
                return rtt;
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }
        }




    }
}
