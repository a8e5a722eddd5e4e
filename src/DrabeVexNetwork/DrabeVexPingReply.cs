/*
 * Carries one ping result: DestType names the leg, FromHost the replying host, Rtt milliseconds or
 * -1 on failure, Route recorded routers, IsLast a batch's end.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;

namespace DrareBex.DrabeVexNetwork
{
	public class DrabeVexPingReply
	{
        public bool IsLast = false;
        public DateTime Timestamp = DateTime.Now;
        public int DestType = -1; // 0 = LAN, 1= LINK, 2= WEB

        public string FromHost = "";
        public double Rtt = -1;
        public List<string> Route = new List<string>();

        public DrabeVexPingReply(int dest_type) {
            this.DestType = dest_type;
        }

	}
}
