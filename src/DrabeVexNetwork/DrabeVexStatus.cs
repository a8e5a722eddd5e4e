/*
 * Inspects the device's connections through Android system services and finds the addresses the
 * collector pings. IsWiFiConnected and IsMobileConnected read the active network afresh on every
 * call. GetLinkIpAddress fills WanGatewayIpAddress by running the system ping toward GOOGLE_DNS_1
 * with small TTLs and keeping the first answering host that is not the local Wi-Fi gateway. The
 * class also owns three real-time segment objects and public per-leg flags.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Java.IO;
using Java.Util;
using Java.Util.Concurrent;

using Android;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Android.App;
using Android.Net;
using Android.Net.Wifi;
using Android.Content;
using Android.Views;
using Android.Telephony;

using DrareBex.DrabeVexData;

namespace DrareBex.DrabeVexNetwork
{
    public class DrabeVexStatus
    {
        /// <summary>
        /// Sizes ArrSegments and IsSegmentConnected, one slot per leg.
        /// </summary>
        public const int NBR_SEGMENTS = 3;
        public const int NBR_LEVELS = 40;
        /// <summary>
        /// DestType values stamped on replies: WIFI for pings to the local gateway, LINK for the
        /// hop past it and for the trace that finds it, WEB for GOOGLE_DNS_1.
        /// </summary>
        public const int WIFI = 0;
        public const int LINK = 1;
        public const int WEB = 2;

        /// <summary>
        /// In milliseconds, the unit Rtt is measured in.
        /// </summary>
        public const double RTT_LEVEL_VERY_FAST = 30;
        public const double RTT_LEVEL_FAST = 100;
        public const double RTT_LEVEL_MEDIUM = 200;
        public const double RTT_LEVEL_SLOW = 800;

        /// <summary>
        /// The WEB leg and the gateway trace both target GOOGLE_DNS_1, which the setting
        /// DRAREBEX_WEB_HOST replaces; GOOGLE_DNS_2 is not used in this class.
        /// </summary>
        public static readonly string GOOGLE_DNS_1 = System.Environment.GetEnvironmentVariable("DRAREBEX_WEB_HOST") ?? "8.8.8.8";
        public const string GOOGLE_DNS_2 = "8.8.4.4";

        /// <summary>
        /// A negative gateway int such as 0xFE01A8C0 would sign-extend to a long above 0xFFFFFFFF,
        /// which IPAddress rejects; the mask keeps 0x00000000FE01A8C0.
        /// </summary>
        public const long INT64_FLAG_MASK = 0x0FFFFFFFF;


        public WifiManager WifiManager;
        public ConnectivityManager ConnectivityManager;
        public TelephonyManager TelephonyManager;
        public string WanIpAddress = "";
        public string WanGatewayIpAddress = "";
        public bool IsLanConnected;
        public bool IsLinkConnected;
        public bool IsWebConnected;
        public DrareBex.DrabeVexUserInterface.DrabeVexSegmentRealTime[] ArrSegments = new DrareBex.DrabeVexUserInterface.DrabeVexSegmentRealTime[NBR_SEGMENTS];
        public bool[] IsSegmentConnected = new bool[NBR_SEGMENTS];
        public bool DisplayStatusViews;

        private const string _WIFI = "WIFI";
        private const string _MOBILE = "MOBILE";
        /// <summary>
        /// The gateway search probes only TTL 2, 3 and 4, so each GetWanGateway call runs at most
        /// three pings.
        /// </summary>
        private const byte _TTL_MIN = 2;
        private const byte _TTL_MAX = 4;




        public DrabeVexStatus(int lang)
        {
            WifiManager = (WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService);
            ConnectivityManager = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService);
            TelephonyManager = (TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService);

            for(int i=0; i<NBR_SEGMENTS; i++)
            {
                ArrSegments[i] = new DrareBex.DrabeVexUserInterface.DrabeVexSegmentRealTime(lang);
                ArrSegments[i].Update(true,0);
            }

           DisplayStatusViews = true;
        }

        public bool IsWiFiConnected()
        {
            try
            {
                // Wi-Fi counts as connected only when the active network is connected, has type
                // name WIFI, and the Wi-Fi manager reports a BSSID that is neither null nor all
                // zeros.
                if (ConnectivityManager == null
                    || ConnectivityManager.ActiveNetworkInfo == null
                    || ConnectivityManager.ActiveNetworkInfo.IsConnected == false
                    || ConnectivityManager.ActiveNetworkInfo.TypeName != _WIFI
                    || WifiManager == null
                    || WifiManager.ConnectionInfo == null
                    || WifiManager.ConnectionInfo.BSSID == null
                    || WifiManager.ConnectionInfo.BSSID == @"00:00:00:00:00:00")
                {
                    return false;
                }
                else
                    return true;
            }
            catch (NullReferenceException)
            {
                // ActiveNetworkInfo and ConnectionInfo are fetched again for each check, so one
                // that turns null between checks lands here and counts as not connected.
                return false;
            }
            catch (ThreadAbortException)
            {
                System.Threading.Thread.ResetAbort();
                return false;
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }

        }

        public bool IsMobileConnected()
        {
            try
            {
                // No BSSID is needed here; the active network only has to be connected with type
                // name MOBILE.
                if (ConnectivityManager == null
                    || ConnectivityManager.ActiveNetworkInfo == null
                    || ConnectivityManager.ActiveNetworkInfo.IsConnected == false
                    || ConnectivityManager.ActiveNetworkInfo.TypeName != _MOBILE)
                {
                    return false;
                }
                else
                    return true;
            }
            catch (NullReferenceException)
            {
                return false;
            }
            catch (ThreadAbortException)
            {
                System.Threading.Thread.ResetAbort();
                return false;
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }

        }

        public void GetLinkIpAddress()
        {
            try
            {
                // Recuperation de l'adresse IP du gatway du reseau cible
                int i = 0;
                // Makes up to three GetWanGateway calls and stops at the first non-empty address:
                // at most nine system pings, each waiting up to two seconds. If all fail, the
                // value stays empty and the collector builds no LINK leg.
                WanGatewayIpAddress = "";
                while ((i < 3) && (WanGatewayIpAddress == ""))
                {
                    WanGatewayIpAddress = GetWanGateway();
                    i++;
                }
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }

        }

        private string GetWanGateway()
        {
            try
            {
                string gatewayIpAddress = "";

                 //Envoi de requêtes Icmp à Google (8.8.8.8) pour certaines valeurs de TTL
                 // jusqu'à ce que la réponse Icmp (time to live exceed) soit différente de
                 // l'adresse IP du gateway
                for (byte ttl = _TTL_MIN; ttl <= _TTL_MAX && gatewayIpAddress == ""; ttl++)
                    {
                        DrabeVexPingReply drabevexPingReply = new DrabeVexSystemPing().Ping(LINK,GOOGLE_DNS_1, ttl, false);
                        // Rebuilt on every probe from the current DHCP info, masked to 32 bits as
                        // with INT64_FLAG_MASK.
                        string localGateway = new IPAddress(WifiManager.DhcpInfo.Gateway & INT64_FLAG_MASK).ToString();

                        if (drabevexPingReply.FromHost != localGateway)
                        {
                            gatewayIpAddress = drabevexPingReply.FromHost;
                        }
                        else
                            gatewayIpAddress = "";

                    }
                return gatewayIpAddress;
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(WifiManager.DhcpInfo.IpAddress.ToString() + "\n" + WifiManager.DhcpInfo.Gateway.ToString() + "\n" + e.ToString());
                throw new System.Exception(e.ToString());
            }

        }


        private string GetWanIpAddress(string gateway_ip_address)
        {
            try
            {
                // Recuperation de l'adresse IP du standard
                string wanIpAddress = "";
                // Pings with the largest TTL and record route on; the second recorded entry is
                // returned, or empty when fewer than two were recorded.
                DrabeVexPingReply drabevexPingReply = new DrabeVexSystemPing().Ping(WEB, gateway_ip_address, byte.MaxValue, true);
                if (drabevexPingReply.Route.Count > 1)
                    wanIpAddress = drabevexPingReply.Route[1];
                return wanIpAddress;
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }
        }

        private double GetAverage(List<double> list)
        {
            try
            {
                // An empty list gives -1, the same value Rtt uses for failure; otherwise the mean,
                // so 10, 20 and 30 give 20.
                if (list.Count == 0)
                    return -1;

                double sum = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    sum = sum + list[i];
                }
                sum = sum / list.Count;

                return sum;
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
