// Stand-in for a remote host's echo answer: run in a network namespace whose kernel echo answers
// are off (stubs/network.sh), it answers each ICMP echo request after the delay in ms given as its
// argument, so that round trips are long enough for a millisecond stopwatch.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

class EchoHost
{
    static void Main(string[] args)
    {
        int delay = int.Parse(args[0]);
        Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.Icmp);
        socket.Bind(new IPEndPoint(IPAddress.Any, 0));
        byte[] packet = new byte[65535];
        while (true)
        {
            EndPoint from = new IPEndPoint(IPAddress.Any, 0);
            int length = socket.ReceiveFrom(packet, ref from);
            int header = (packet[0] & 0x0F) * 4;
            if (length < header + 8 || packet[header] != 8)
                continue;
            // The reply is the request with type 0 (echo reply) and a new checksum.
            byte[] reply = new byte[length - header];
            Buffer.BlockCopy(packet, header, reply, 0, reply.Length);
            reply[0] = 0;
            reply[2] = reply[3] = 0;
            uint sum = 0;
            for (int i = 0; i < reply.Length; i += 2)
                sum += (uint)((reply[i] << 8) | (i + 1 < reply.Length ? reply[i + 1] : 0));
            while ((sum >> 16) != 0)
                sum = (sum & 0xFFFF) + (sum >> 16);
            reply[2] = (byte)(~sum >> 8);
            reply[3] = (byte)~sum;
            EndPoint to = from;
            Task.Delay(delay).ContinueWith(t => socket.SendTo(reply, to));
        }
    }
}
