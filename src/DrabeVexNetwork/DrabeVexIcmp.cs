using System;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Java.IO;
using DrareBex.DrabeVexData;
using Android.Widget;

namespace DrareBex.DrabeVexNetwork
{
    /// <summary>
    /// Sends ICMP echo requests to one IPv4 address over an ICMP echo socket and times each round
    /// trip with a stopwatch.
    /// </summary>
    public class DrabeVexIcmp
	{
		const int _BUFFER_LENGTH = 32;
		Socket _icmpSocket;
		IPEndPoint _icmpEndPoint;
		byte[] _buffer;
		Stopwatch _sw;

        public DrabeVexIcmp(System.Net.IPAddress ip_addr)
        {
            try
            {
				// An ICMP echo socket receives only the replies to its own requests, without the
				// IP header.
				_icmpSocket = new Socket (AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Icmp);
				_icmpSocket.DontFragment = true;
				_icmpSocket.SendTimeout = 1000;
				_icmpSocket.Blocking = true;

				_sw = new Stopwatch ();
				_icmpEndPoint = new System.Net.IPEndPoint (ip_addr, 0);
				_buffer = new byte[_BUFFER_LENGTH];
				for (int i = 0; i < _BUFFER_LENGTH; i++)
						_buffer [i] = (byte)'a';
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                // The logged exception is rethrown as a plain Exception carrying only the text, so
                // callers cannot catch the original type.
                throw new System.Exception(e.ToString());
            }

        }


        /// <summary>
        /// Returns a reply whose Rtt is -1 on timeout, socket error, size mismatch or a zero
        /// reading; otherwise Rtt is in milliseconds, fractions included.
        /// </summary>
        public DrabeVexPingReply SendPing(int dest_type, int timeout, short ttl)
        {
            DrabeVexPingReply drabevexPingReply = new DrabeVexPingReply(dest_type);
            drabevexPingReply.FromHost = "";
            drabevexPingReply.Rtt = -1;
            try
            {
				// Timeout is in milliseconds and is reset on each call because the collector
				// changes it between pings.
				_icmpSocket.ReceiveTimeout = timeout;
				_icmpSocket.Ttl = ttl;						// Controle de la limite de saut (TTL) explicit sur la socket

				// Type 8 is an echo request; identifier 1 and sequence 0 stay the same on every
				// ping.
				DrabeVexIcmpMessage drabevexIcmpMessage = new DrabeVexIcmpMessage(8, 0, 1, 0, _buffer);
				byte[] reqBytes = drabevexIcmpMessage.GetBytes();
				_icmpSocket.SendBufferSize = reqBytes.Length;

				EndPoint tempRemoteEP = _icmpEndPoint;
				// FromHost is the target endpoint, not the address the reply came from, so it
				// includes the ":0" port.
				drabevexPingReply.FromHost = _icmpEndPoint.ToString();
				// 40 bytes equals the 8-byte ICMP header plus the 32-byte payload, so a longer
				// reply is cut off or fails to be read.
				byte[] respBytes = new byte[40];

                // Envoi et reception en mesurant le temps
				_sw.Reset();
				// Only the SendTo and ReceiveFrom calls are timed, so building the message is not
				// counted in the round trip.
				_sw.Start();
				_icmpSocket.SendTo(reqBytes, reqBytes.Length, 0, _icmpEndPoint);
				int length_recv = _icmpSocket.ReceiveFrom(respBytes, ref tempRemoteEP);
				_sw.Stop();

				// Stockage du temps de reponse
				drabevexPingReply.Rtt = _sw.Elapsed.TotalMilliseconds;

				// A reply of a different length is not our echo, and a reading of no time at all
				// is not a round trip; both count as failures.
				if (length_recv != reqBytes.Length || drabevexPingReply.Rtt == 0)
				{
					drabevexPingReply.Rtt = -1;
					_icmpSocket.Close();
					_icmpSocket.Dispose();
					// The new socket keeps the Blocking default but loses DontFragment and
					// SendTimeout from the constructor; ReceiveTimeout and Ttl are set again on
					// the next call.
					_icmpSocket = new Socket (AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Icmp);
				}
				return drabevexPingReply;
            }
			catch (SocketException)
			{
				drabevexPingReply.Rtt = -1;
				return drabevexPingReply;
			}
            catch (ThreadAbortException)
            {
                // ResetAbort lets the worker loop keep running after an abort and report this ping
                // as a failure.
                Thread.ResetAbort();
				drabevexPingReply.Rtt = -1;
                return drabevexPingReply;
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
