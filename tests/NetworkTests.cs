using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Net;
using DrareBex.DrabeVexNetwork;
using Xunit;

namespace DrareBex.Tests
{
    /// <summary>Brings the stand-in network (stubs/network.sh) up for the collection and down after it.</summary>
    public class StandInNetwork : IDisposable
    {
        /// <summary>
        /// These must match the settings printed by "network.sh up", which the constructor asserts.
        /// </summary>
        public const string Router = "10.213.1.1", Operator = "10.213.2.2", Web = "10.213.3.2";
        readonly string _script;

        public StandInNetwork()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries until a folder holds stubs/network.sh; past the root
            // the folder becomes null and Path.Combine throws.
            while (!File.Exists(Path.Combine(folder, "stubs", "network.sh")))
                folder = Path.GetDirectoryName(folder);
            _script = Path.Combine(folder, "stubs", "network.sh");
            string settings = Run("up");
            Assert.Contains("ANDROID_GATEWAY=" + Router + " DRAREBEX_WEB_HOST=" + Web, settings);
            // No test may send to the app's default web host.
            Assert.Equal(Web, DrabeVexStatus.GOOGLE_DNS_1);
            // Every test in the collection runs with Router as ANDROID_GATEWAY; Dispose clears it.
            Environment.SetEnvironmentVariable("ANDROID_GATEWAY", Router);
        }

        string Run(string command)
        {
            // Runs the script through bash with one command word, "up" or "down".
            using (Process process = Process.Start(new ProcessStartInfo("bash", _script + " " + command) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // All output is read before waiting, so a full pipe cannot block the script; a
                // non-zero exit fails the fixture.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        public void Dispose()
        {
            // The sessions that the tests left running stop pinging before the network goes.
            StandInDevice.Network = "NONE";
            // One second's grace before the network is removed.
            Thread.Sleep(1000);
            Environment.SetEnvironmentVariable("ANDROID_GATEWAY", null);
            Run("down");
        }
    }

    /// <summary>
    /// xUnit creates the fixture once and shares it across every class in this collection.
    /// </summary>
    [CollectionDefinition("network")]
    public class NetworkCollection : ICollectionFixture<StandInNetwork> { }

    [Collection("network")]
    public class NetworkTests
    {
        /// <summary>
        /// The pattern needs only spaces before TextView, so DrabeVexTextView lines do not match.
        /// The first match is skipped and the rest are taken three per row; row 1, column 2 is
        /// match 1 + 3 + 2 = 6. Too few matches make First throw.
        /// </summary>
        static string Field(string screen, int row, int column)
        {
            // Rows of three TextViews: labels (0), ratings (1), averages (2).
            return Regex.Matches(screen, "^ +TextView \"([^\"]*)\"", RegexOptions.Multiline).Cast<Match>()
                .Skip(1 + 3 * row + column).First().Groups[1].Value;
        }

        static void WaitForItsThreadsToEnd(RespTimeCollector collector)
        {
            // Reads the collector's four private thread fields and waits up to 5 seconds for all
            // of them to stop.
            Thread[] threads = new[] { "_thread_Manager", "_thread_Lan", "_thread_Link", "_thread_Web" }
                .Select(name => (Thread)typeof(RespTimeCollector).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(collector)).ToArray();
            App.WaitFor(() => threads.All(thread => !thread.IsAlive), 5);
        }

        [Fact]
        public void StatusReadsTheDeviceNetwork()
        {
            App.Launch("NONE");
            DrabeVexStatus status = new DrabeVexStatus(0);
            Assert.False(status.IsWiFiConnected() || status.IsMobileConnected());
            StandInDevice.Network = "WIFI";
            // Each change of StandInDevice.Network shows at once through the same status object.
            Assert.True(status.IsWiFiConnected() && !status.IsMobileConnected());
            StandInDevice.Network = "MOBILE";
            Assert.True(status.IsMobileConnected() && !status.IsWiFiConnected());
            // Put back, since the device network is shared with later tests.
            StandInDevice.Network = "NONE";
        }

        [Fact]
        public void SystemPingReadsTheReplyAndTheTtlExceededLines()
        {
            DrabeVexPingReply reply = new DrabeVexSystemPing().Ping(2, StandInNetwork.Web, 0, false);
            Assert.Equal(StandInNetwork.Web, reply.FromHost);
            // The web leg is delayed 150 ms, so the reply must come from Web within 100 to 2000
            // ms.
            Assert.InRange(reply.Rtt, 100, 2000);
            DrabeVexPingReply hop = new DrabeVexSystemPing().Ping(1, StandInNetwork.Web, 2, false);
            // With 2 as its third argument the reply names Operator as sender and has no
            // round-trip time, which is how a time-exceeded line is read.
            Assert.Equal(StandInNetwork.Operator, hop.FromHost);
            Assert.Equal(-1, hop.Rtt);
        }

        [Fact]
        public void EchoSocketTimesASubMillisecondReply()
        {
            DrabeVexIcmp icmp = new DrabeVexIcmp(System.Net.IPAddress.Loopback);
            // Three tries, each needing a positive Rtt, even though a loopback reply can take
            // under a millisecond.
            for (int i = 0; i < 3; i++)
                Assert.True(icmp.SendPing(0, 1000, 255).Rtt > 0, "this machine's reply is good");
        }

        [Fact]
        public void GatewayDiscoveryFindsTheOperator()
        {
            App.Launch("WIFI");
            DrabeVexStatus status = new DrabeVexStatus(0);
            // Only after GetLinkIpAddress does WanGatewayIpAddress hold the discovered Operator
            // address.
            status.GetLinkIpAddress();
            Assert.Equal(StandInNetwork.Operator, status.WanGatewayIpAddress);
        }

        [Fact]
        public void CollectorYieldsRepliesForTheThreeLegs()
        {
            App.Launch("WIFI");
            DrabeVexStatus status = new DrabeVexStatus(0);
            status.GetLinkIpAddress();
            RespTimeCollector collector = new RespTimeCollector(status);
            collector.StartCollect();
            Thread.Sleep(2000);
            var replies = collector.ReadCollect().ToList();
            // Wi-Fi goes and the LAN leg idles, while the other two legs go on.
            StandInDevice.Network = "MOBILE";
            Thread.Sleep(1000);
            // This read is thrown away, so replies from around the switch are not checked.
            collector.ReadCollect();
            Thread.Sleep(2000);
            var mobileReplies = collector.ReadCollect().ToList();
            // Legs 1 and 2 must keep answering after the switch.
            Assert.Contains(mobileReplies, r => r.DestType == 1);
            Assert.Contains(mobileReplies, r => r.DestType == 2);
            collector.StopCollect();
            WaitForItsThreadsToEnd(collector);
            int[] delays = { 5, 40, 150 };  // network.sh's defaults, in ms
            foreach (int leg in new[] { 0, 1, 2 })
            {
                var legReplies = replies.Where(r => r.DestType == leg).ToList();
                var good = legReplies.Where(r => r.Rtt != -1).ToList();
                // For each leg in the Wi-Fi read, more than half of the replies must be good, and
                // each good one must lie between that leg's delay and 999 ms; for example, leg 2
                // must fall within 150–999 ms.
                Assert.True(good.Count * 2 > legReplies.Count, "most replies of leg " + leg + " are good");
                Assert.All(good, r => Assert.InRange(r.Rtt, delays[leg], 999));
            }
            // The last reply of the first read is the one flagged IsLast.
            Assert.True(replies.Last().IsLast);
        }

        [Fact]
        public void ConnectivityChangesRestartTheSessionAndTheScreenShowsRatings()
        {
            ActivityThread host = App.Launch("WIFI");
            // The default delays of 5, 40 and 150 ms rate as:
            string[] ratings = { "Very fast", "Fast", "Medium" };
            App.WaitFor(() => Enumerable.Range(0, 3).All(leg => Field(host.Screen(), 1, leg) == ratings[leg]));
            string screen = host.Screen();
            Assert.Contains("DrabeVexTextView \"WiFi\"", screen);
            // The web leg's average cell reads as a whole number of milliseconds.
            Assert.Matches("^\\d+ ms$", Field(screen, 2, 2));

            host.Command("mobile");
            App.WaitFor(() => host.Screen().Contains("DrabeVexTextView \"Station\""));
            // On mobile the LAN leg's rating is blank while the web leg is still rated.
            App.WaitFor(() => Field(host.Screen(), 1, 0) == "" && Field(host.Screen(), 1, 2) != "");

            host.Command("none");
            // With no network, every rating and every average is blank.
            App.WaitFor(() => Enumerable.Range(0, 3).All(leg => Field(host.Screen(), 1, leg) == "" && Field(host.Screen(), 2, leg) == ""));
        }

        [Fact]
        public void DestroyStopsTheTimerAndTheSession()
        {
            ActivityThread host = App.Launch("WIFI");
            App.WaitFor(() => Field(host.Screen(), 1, 2) == "Medium");
            MainActivity activity = (MainActivity)host.TopActivity;
            RespTimeCollector collector = (RespTimeCollector)typeof(MainActivity)
                .GetField("_respTimeCollector", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(activity);
            // The lifecycle calls run on the UI thread, in the order pause, stop, destroy.
            activity.RunOnUiThread(() => { activity.PerformPause(); activity.PerformStop(); activity.PerformDestroy(); });
            WaitForItsThreadsToEnd(collector);
            // A tick would now show every leg off.
            StandInDevice.Network = "NONE";
            Thread.Sleep(2500);
            // 2.5 seconds later the web rating still reads "Medium", so no tick has redrawn the
            // screen.
            Assert.Equal("Medium", Field(host.Screen(), 1, 2));
        }

        [Fact]
        public void BackAndFrontKeepOneReceiverThatStillGetsChanges()
        {
            ActivityThread host = App.Launch("NONE");
            // A receiver that no handler has joined takes a broadcast quietly.
            new NetworkStatus().OnReceive(Application.Context, new Android.Content.Intent(ActivityThread.ConnectivityAction));
            // While the app is in front exactly one receiver is registered.
            Assert.Equal(1, host.ReceiverCount);
            host.Command("back");
            App.WaitFor(() => host.ReceiverCount == 0);
            host.Command("front");
            App.WaitFor(() => host.ReceiverCount == 1);
            host.Command("mobile");
            // After back and front, a switch to mobile still reaches the screen through the
            // receiver registered again.
            App.WaitFor(() => host.Screen().Contains("DrabeVexTextView \"Station\""));
        }
    }
}
