// Stand-in for the phone's network services (Android.Net, Android.Net.Wifi, Android.Telephony) and
// the device behind them. The active network is WIFI, MOBILE or NONE, from the setting
// ANDROID_NETWORK (NONE when unset); the Wi-Fi router is the IPv4 address in ANDROID_GATEWAY. The
// host (ActivityThread) changes the network while the app runs.
using System;
using System.Net;
using System.Net.Sockets;

namespace Android.Net
{
    internal static class StandInDevice
    {
        public static string Network = "NONE";
        public static string Gateway;

        internal static void ReadSettings()
        {
            Network = (Environment.GetEnvironmentVariable("ANDROID_NETWORK") ?? "NONE").ToUpperInvariant();
            Gateway = Environment.GetEnvironmentVariable("ANDROID_GATEWAY");
        }

        internal static bool IsWiFi { get { return Network == "WIFI"; } }
    }

    public class NetworkInfo
    {
        public bool IsConnected { get; internal set; }
        public string TypeName { get; internal set; }
    }

    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo
        {
            get
            {
                string network = StandInDevice.Network;
                if (network != "WIFI" && network != "MOBILE")
                    return null;
                return new NetworkInfo { IsConnected = true, TypeName = network };
            }
        }
    }
}

namespace Android.Net.Wifi
{
    public class WifiInfo
    {
        public string BSSID { get; internal set; }
    }

    /// <summary>Addresses as Android gives them: the int whose little-endian bytes are the address's bytes.</summary>
    public class DhcpInfo
    {
        public int Gateway;
        public int IpAddress;
    }

    public class WifiManager
    {
        public WifiInfo ConnectionInfo
        {
            get { return new WifiInfo { BSSID = StandInDevice.IsWiFi ? "02:00:00:00:00:01" : null }; }
        }

        public DhcpInfo DhcpInfo
        {
            get
            {
                DhcpInfo info = new DhcpInfo();
                if (StandInDevice.IsWiFi && StandInDevice.Gateway != null)
                {
                    IPAddress gateway = IPAddress.Parse(StandInDevice.Gateway);
                    info.Gateway = BitConverter.ToInt32(gateway.GetAddressBytes(), 0);
                    // The machine's own address towards the router: a UDP connect only picks the route.
                    using (Socket probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                    {
                        probe.Connect(gateway, 9);
                        info.IpAddress = BitConverter.ToInt32(((IPEndPoint)probe.LocalEndPoint).Address.GetAddressBytes(), 0);
                    }
                }
                return info;
            }
        }
    }
}

namespace Android.Telephony
{
    public class TelephonyManager { }
}
