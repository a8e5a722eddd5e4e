using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Graphics;
using DrareBex;
using DrareBex.DrabeVexData;
using DrareBex.DrabeVexNetwork;
using DrareBex.DrabeVexUserInterface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrareBex.Tests
{
    /// <summary>
    /// Helpers shared with the network tests, which also wait through WaitFor.
    /// </summary>
    static class App
    {
        /// <summary>Starts the app as the host does, on the given network, and waits for the main screen.</summary>
        public static ActivityThread Launch(string network)
        {
            Environment.SetEnvironmentVariable("ANDROID_NETWORK", network);
            ActivityThread host = ActivityThread.Launch();
            // Launch returns only once the top activity is a MainActivity, or fails after
            // WaitFor's default 15 seconds.
            WaitFor(() => host.TopActivity is MainActivity);
            return host;
        }

        /// <summary>
        /// Polls every 100 ms and fails the test with "timed out" once the deadline passes with the
        /// condition still false. The condition is checked before the deadline, so one already true
        /// returns at once even with 0 seconds; with 15 seconds there are about 150 polls.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds = 15)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(100);
            }
        }

        public static object Call(object target, string method, params object[] args)
        {
            // Only non-public instance methods are found; for a public, static or missing name
            // GetMethod gives null and Invoke on it throws.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }
    }

    public class LogTests
    {
        [Fact]
        public void WriteLogKeepsOnlyTheLatestEntryWithDateAndTime()
        {
            string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string folder = Path.Combine(Path.GetTempPath(), "drarebex-log-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            try
            {
                Directory.CreateDirectory(folder);
                // With no log file yet, reading gives an empty string rather than failing.
                Assert.Equal("", new DrabeVexLog().ReadLog());
                new DrabeVexLog().WriteLog("first");
                new DrabeVexLog().WriteLog("second");
                // Each write replaces the earlier entry: only "second" remains, after a date line,
                // a time line and a blank line.
                Assert.Matches(@"^Date : \d\d/\d\d/\d{4}\nHeure : \d\d:\d\d:\d\d\n\nsecond$", new DrabeVexLog().ReadLog());
                Assert.True(File.Exists(Path.Combine(folder, "log.txt")));
            }
            finally
            {
                // Restores the earlier value, which unsets the variable when it was null before.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
                Directory.Delete(folder, true);
            }
        }
    }

    public class HelperTests
    {
        [Fact]
        public void NameValueFallsBackToItsDefaultOnNullAndEmpty()
        {
            // Both null and empty values give the default, here "d".
            Assert.Equal("x", new DrabeVexNameValue("n", "x", "d").Value);
            Assert.Equal("d", new DrabeVexNameValue("n", null, "d").Value);
            Assert.Equal("d", new DrabeVexNameValue("n", "", "d").Value);
        }

        [Fact]
        public void TextViewWidthGrowsWithTheText()
        {
            // The view is built on Application.Context, so the app is launched first.
            App.Launch("NONE");
            DrabeVexTextView view = new DrabeVexTextView(Application.Context, null, Color.White, Color.Black, "");
            Assert.True(view.GetWidth("Web") > 0);
            Assert.True(view.GetWidth("Operator") > view.GetWidth("Web"));
        }
    }

    public class IcmpMessageTests
    {
        /// <summary>
        /// Adds 16-bit words low byte first, pads an odd last byte, then folds carries back in. A
        /// ones'-complement sum does not depend on byte order, so a correct checksum still folds to
        /// 0xFFFF. Example: a sum of 0x1FFFE folds to 0xFFFE + 1 = 0xFFFF.
        /// </summary>
        static uint FoldedSum(byte[] bytes)
        {
            uint sum = 0;
            for (int i = 0; i < bytes.Length; i += 2)
                sum += (uint)(bytes[i] + (i + 1 < bytes.Length ? bytes[i + 1] << 8 : 0));
            while ((sum >> 16) != 0)
                sum = (sum & 0xFFFF) + (sum >> 16);
            return sum;
        }

        [Fact]
        public void ChecksumOfABuiltMessageFoldsToAllOnes()
        {
            byte[] even = new DrabeVexIcmpMessage(8, 0, 1, 0, new byte[32]).GetBytes();
            // A three-byte payload checks the padding of an odd length; parsing these bytes back
            // must recover identifier 0x1234.
            byte[] odd = new DrabeVexIcmpMessage(8, 0, 0x1234, 7, new byte[] { 0xFF, 0xFE, 0xFD }).GetBytes();
            Assert.Equal(0xFFFFu, FoldedSum(even));
            Assert.Equal(0xFFFFu, FoldedSum(odd));
            Assert.Equal(0x1234, new DrabeVexIcmpMessage(odd, 0, odd.Length).Identifier);
        }

        /// <summary>
        /// ICMP types: 0 echo reply, 3 destination unreachable (code 1 host), 11 time exceeded, 12
        /// parameter problem. Code 9 under type 3 and type 5 have no mapping and give Unknown.
        /// </summary>
        [Theory]
        [InlineData(0, 0, IPStatus.Success)]
        [InlineData(3, 1, IPStatus.DestinationHostUnreachable)]
        [InlineData(3, 9, IPStatus.Unknown)]
        [InlineData(11, 0, IPStatus.TimeExceeded)]
        [InlineData(12, 0, IPStatus.ParameterProblem)]
        [InlineData(5, 0, IPStatus.Unknown)]
        public void TypeAndCodeMapToIPStatus(byte type, byte code, IPStatus status)
        {
            // The checksum bytes are left zero, so the status is read whether or not the checksum
            // is valid.
            Assert.Equal(status, new DrabeVexIcmpMessage(new byte[] { type, code, 0, 0, 0, 0, 0, 0 }, 0, 8).IPStatus);
        }
    }

    public class SegmentRealTimeTests
    {
        [Fact]
        public void IdleFillsTheBarInGreyAndClearsTheHistory()
        {
            DrabeVexSegmentRealTime segment = new DrabeVexSegmentRealTime(0);
            // A real value first, so the idle call has history to clear; idle gives the full bar
            // of 40 cells, no rating and grey.
            segment.Update(false, 50);
            segment.Update(true, 0);
            Assert.Equal(40, segment.Level);
            Assert.Equal("", segment.StrStatus);
            Assert.Equal(DrabeVexColors.Gray, segment.CurrentBackgrndColor);
            Assert.Empty(segment.ListAverage);
        }

        [Fact]
        public void ZeroIsNoResponse()
        {
            DrabeVexSegmentRealTime segment = new DrabeVexSegmentRealTime(0);
            // An average of 0 means no reply: an empty bar, red and "No response".
            segment.Update(false, 0);
            Assert.Equal(0, segment.Level);
            Assert.Equal("No response", segment.StrStatus);
            Assert.Equal(DrabeVexColors.RedRtt, segment.CurrentBackgrndColor);
        }

        /// <summary>
        /// Each limit (30, 100, 200, 800) still gets the faster rating; 800.5, just past the last,
        /// is "Very slow".
        /// </summary>
        [Theory]
        [InlineData(30, "Very fast")]
        [InlineData(100, "Fast")]
        [InlineData(200, "Medium")]
        [InlineData(800, "Slow")]
        [InlineData(800.5, "Very slow")]
        public void ThresholdsAreInclusive(double avg, string rating)
        {
            DrabeVexSegmentRealTime segment = new DrabeVexSegmentRealTime(0);
            segment.Update(false, avg);
            Assert.Equal(rating, segment.StrStatus);
        }

        [Fact]
        public void LevelFallsTenCellsADecade()
        {
            DrabeVexSegmentRealTime segment = new DrabeVexSegmentRealTime(0);
            // Both values fit 40 minus ten times log10(avg + 1): 9 gives 40 − 10 = 30 and 999
            // gives 40 − 30 = 10, to six decimal places.
            segment.Update(false, 9);
            Assert.Equal(30, segment.Level, 6);
            segment.Update(false, 999);
            Assert.Equal(10, segment.Level, 6);
        }

        [Fact]
        public void LevelBarFillsFromItsBottomRowToItsTopRow()
        {
            App.Launch("NONE");
            DrabeVexSegmentRealTime segment = new DrabeVexSegmentRealTime(0);
            // A 100 × 400 view, so row 399 is the bottom and row 0 the top.
            RttLevelView view = new RttLevelView(Application.Context, new DrabeVexStatus(0), 0, segment)
            {
                LayoutParameters = new Android.Views.ViewGroup.LayoutParams(100, 400)
            };
            // Draws the view into a fresh bitmap on each call and compares the pixel at x = 50 in
            // row y with the segment's current colour.
            Func<int, bool> rowIsColoured = y =>
            {
                Bitmap bitmap = Bitmap.CreateBitmap(100, 400, Bitmap.Config.Argb8888);
                view.Draw(new Canvas(bitmap));
                return bitmap.Image.GetPixel(50, y).ToArgb() == segment.CurrentBackgrndColor.ToArgb();
            };
            // By the same formula, 8000 gives 40 − 10·log10(8001) ≈ 0.97 cells, enough to colour
            // the bottom row but not the top.
            segment.Update(false, 8000);  // a level just under one cell
            Assert.True(rowIsColoured(399) && !rowIsColoured(0));
            segment.Update(true, 0);
            // Idle fills all 40 cells in grey, so the top row is coloured too.
            Assert.True(rowIsColoured(0));
        }
    }

    public class RttTests
    {
        [Fact]
        public void GetRttNeedsMsAndReadsTheInvariantCulture()
        {
            CultureInfo old = CultureInfo.CurrentCulture;
            // French writes decimals with a comma, so "12.3 ms" parsing to 12.3 shows the
            // invariant culture is used.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                Assert.Equal(12.3, new DrabeVexSystemPing().GetRtt("12.3 ms"));
                // Text without "ms", and null, both give -1.
                Assert.Equal(-1, new DrabeVexSystemPing().GetRtt("12.3"));
                Assert.Equal(-1, new DrabeVexSystemPing().GetRtt(null));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
            }
        }

        static DrabeVexPingReply Reply(double rtt)
        {
            // An Rtt of -1 marks a failed reply.
            return new DrabeVexPingReply(0) { Rtt = rtt };
        }

        [Fact]
        public void AverageRaisesSubMillisecondRepliesAndCountsFailuresAsTheTimeout()
        {
            // The activity is built directly, without a host; its private per-leg reply lists are
            // filled by reflection.
            MainActivity activity = new MainActivity();
            List<DrabeVexPingReply>[] replies = (List<DrabeVexPingReply>[])typeof(MainActivity)
                .GetField("_arrSegmentReply", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(activity);
            replies[0] = new List<DrabeVexPingReply> { Reply(0.4), Reply(20), Reply(-1) };
            replies[1] = new List<DrabeVexPingReply> { Reply(-1), Reply(-1) };
            // Leg 0: 0.4 ms is raised to 1, 20 stays, and the failure counts as a 1000 ms timeout,
            // so (1 + 20 + 1000) / 3 = 1021 / 3 ≈ 340.33.
            Assert.Equal(1021.0 / 3, (double)App.Call(activity, "GetAverage", 0), 6);
            // A leg whose replies all failed averages 0, not the timeout.
            Assert.Equal(0.0, (double)App.Call(activity, "GetAverage", 1));
        }
    }

    public class LaunchTests
    {
        [Fact]
        public void LaunchEndsOnTheMainScreen()
        {
            ActivityThread host = App.Launch("NONE");
            string screen = host.Screen();
            Assert.Contains("Title: Connection Tester", screen);
            foreach (string label in new[] { "Device", "Mobile", "Router", "Link", "Operator", "Web", "www" })
                Assert.Contains("DrabeVexTextView \"" + label + "\"", screen);
            // Splitting on the marker gives one piece more than its matches, so exactly three
            // StatusView images are on the screen.
            Assert.Equal(3, screen.Split(new[] { "StatusView image=" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("AdView", screen);
        }

        [Theory]
        [InlineData("fr-FR", "Test de connexion\\nfacile et rapide")]
        [InlineData("ja-JP", "Quick and easy\\nconnection test")]
        public void TextsFollowTheDeviceLanguage(string culture, string title)
        {
            // The process-wide default is set, not this thread's culture, so that it reaches the
            // threads the host runs on.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(culture);
            try
            {
                // The doubled backslash matches a literal \n in the screen text; Japanese has no
                // translation and gets the English title.
                Assert.Contains(title, App.Launch("NONE").Screen());
            }
            finally
            {
                // Null puts the default culture back to the system's.
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }
    }
}
