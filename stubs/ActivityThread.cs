// Stand-in for the Android host: the exe's Main. It does Android's part for this app and no more:
// it starts the [Activity(MainLauncher = true)] class and runs every activity's lifecycle on one UI
// thread, the queue to which RunOnUiThread, StartActivity and broadcasts post; it finishes a
// NoHistory activity when another starts over it, delivers the sticky connectivity broadcast to a
// receiver when it registers and again on each network change, and reads typed commands:
// wifi, mobile, none, back, front, screen, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class ActivityThread
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _uiThread;
        readonly List<Activity> _activities = new List<Activity>();
        readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> _receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();
        bool _inBackground;

        ActivityThread()
        {
            _uiThread = new Thread(() => { foreach (Action action in _queue.GetConsumingEnumerable()) action(); }) { IsBackground = true, Name = "main" };
            _uiThread.Start();
        }

        public static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            ActivityThread host = Launch();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                host.Command(line.Trim());
            // RespTimeCollector's threads never end by themselves.
            Environment.Exit(0);
            return 0;
        }

        /// <summary>Creates the application and the device from the settings, and starts the launcher activity.</summary>
        internal static ActivityThread Launch()
        {
            ActivityThread host = new ActivityThread();
            Application.Context = new Application { Host = host };
            StandInDevice.ReadSettings();
            Type launcher = typeof(ActivityThread).Assembly.GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            host.StartActivity(new Intent(Application.Context, launcher));
            return host;
        }

        internal Activity TopActivity { get { return Invoke(() => _activities.LastOrDefault()); } }

        internal int ReceiverCount { get { return Invoke(() => _receivers.Count); } }

        internal void Command(string command)
        {
            switch (command)
            {
                case "wifi":
                case "mobile":
                case "none":
                    StandInDevice.Network = command.ToUpperInvariant();
                    Broadcast(new Intent(ConnectivityAction));
                    break;
                case "back":
                    // Back only calls the top activity's OnBackPressed. The host itself never
                    // finishes, destroys or removes that activity. On Android, a back press that
                    // reaches the default handler finishes the top activity and resumes the one
                    // beneath it.
                    Post(() => _activities.Last().OnBackPressed());
                    break;
                case "front":
                    Post(() =>
                    {
                        if (!_inBackground)
                            return;
                        _inBackground = false;
                        Activity top = _activities.Last();
                        top.PerformRestart();
                        top.PerformStart();
                        top.PerformResume();
                    });
                    break;
                case "screen":
                    Console.Write(Screen());
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("Commands: wifi, mobile, none, back, front, screen, quit");
                    break;
            }
        }

        void Post(Action action) { _queue.Add(action); }

        /// <summary>Runs on the UI thread and waits for the result.</summary>
        T Invoke<T>(Func<T> func)
        {
            if (Thread.CurrentThread == _uiThread)
                return func();
            T result = default(T);
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                throw new TargetInvocationException(error);
            return result;
        }

        internal void RunOnUiThread(Action action)
        {
            if (Thread.CurrentThread == _uiThread)
                action();
            else
                Post(action);
        }

        internal void StartActivity(Intent intent)
        {
            Post(() =>
            {
                Activity previous = _activities.LastOrDefault();
                if (previous != null)
                    previous.PerformPause();
                Activity next = (Activity)Activator.CreateInstance(intent.Component);
                next.Host = this;
                _activities.Add(next);
                next.PerformCreate();
                next.PerformStart();
                next.PerformResume();
                if (previous != null)
                {
                    previous.PerformStop();
                    if (previous.GetType().GetCustomAttribute<ActivityAttribute>().NoHistory)
                    {
                        previous.PerformDestroy();
                        _activities.Remove(previous);
                    }
                }
            });
        }

        internal void MoveTaskToBack()
        {
            Post(() =>
            {
                if (_inBackground)
                    return;
                _inBackground = true;
                _activities.Last().PerformPause();
                _activities.Last().PerformStop();
            });
        }

        internal void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (_receivers)
                _receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
            // The connectivity broadcast is sticky: a new receiver gets the current one at once.
            if (filter.Action == ConnectivityAction)
                Post(() => Deliver(receiver, new Intent(ConnectivityAction)));
        }

        internal void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (_receivers)
                if (_receivers.RemoveAll(r => r.Key == receiver) == 0)
                    throw new ArgumentException("Receiver not registered: " + receiver);
        }

        void Broadcast(Intent intent)
        {
            Post(() =>
            {
                List<BroadcastReceiver> receivers;
                lock (_receivers)
                    receivers = _receivers.Where(r => r.Value.Action == intent.Action).Select(r => r.Key).ToList();
                foreach (BroadcastReceiver receiver in receivers)
                    Deliver(receiver, intent);
            });
        }

        void Deliver(BroadcastReceiver receiver, Intent intent)
        {
            lock (_receivers)
                if (!_receivers.Any(r => r.Key == receiver))
                    return;
            // Every receiver gets the application context here. Android hands onReceive the
            // context the receiver was registered with, which may be an activity.
            receiver.OnReceive(Application.Context, intent);
        }

        /// <summary>
        /// The top activity's title, then each view of its content in tree order. Views that draw
        /// themselves are drawn into bitmaps, saved as PNG files in the folder named first.
        /// </summary>
        internal string Screen()
        {
            return Invoke(() =>
            {
                string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "drarebex-screen");
                Directory.CreateDirectory(folder);
                Activity top = _activities.Last();
                StringBuilder text = new StringBuilder();
                text.AppendLine("Images: " + folder);
                text.AppendLine("Title: " + top.Title + (_inBackground ? " (in the background)" : ""));
                int images = 0;
                Describe(top.Window.DecorView.FindViewById<View>(Android.Resource.Id.Content), 0, folder, text, ref images);
                return text.ToString();
            });
        }

        static void Describe(View view, int depth, string folder, StringBuilder text, ref int images)
        {
            text.Append(new string(' ', 2 * depth)).Append(view.GetType().Name);
            TextView textView = view as TextView;
            if (textView != null)
                text.Append(" \"").Append((textView.Text ?? "").Replace("\n", "\\n")).Append("\" text=").Append(textView.TextColor);
            if (view.BackgroundColor != null)
                text.Append(" background=").Append(view.BackgroundColor);
            ImageView imageView = view as ImageView;
            if (imageView != null && imageView.ColorFilter != null)
                text.Append(" filter=").Append(imageView.ColorFilter);
            MethodInfo onDraw = view.GetType().GetMethod("OnDraw", BindingFlags.Instance | BindingFlags.NonPublic);
            if (onDraw.DeclaringType != typeof(View) && view.LayoutParameters != null)
            {
                Bitmap bitmap = Bitmap.CreateBitmap(view.LayoutParameters.Width, view.LayoutParameters.Height, Bitmap.Config.Argb8888);
                view.Draw(new Canvas(bitmap));
                string file = System.IO.Path.Combine(folder, "view" + ++images + "-" + view.GetType().Name + ".png");
                bitmap.Image.Save(file, System.Drawing.Imaging.ImageFormat.Png);
                text.Append(" image=").Append(System.IO.Path.GetFileName(file));
            }
            text.AppendLine();
            ViewGroup group = view as ViewGroup;
            if (group != null)
                foreach (View child in group.Children)
                    Describe(child, depth + 1, folder, text, ref images);
        }
    }
}
