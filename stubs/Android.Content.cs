// Stand-in for Android's content and OS classes (Android.Content, Android.Content.Res,
// Android.Content.PM, Android.OS, Android.Runtime, Android.Util, Android.Resource and
// ResourcesCompat): the members that src/ calls. Receivers are registered with the host
// (ActivityThread); resources are found by their id through the app's Resource class and read from
// Resources/ beside the exe; the screen is a fixed phone size.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Content
{
    public class Context
    {
        public const string WifiService = "wifi";
        public const string ConnectivityService = "connectivity";
        public const string TelephonyService = "phone";

        internal ActivityThread Host;
        Resources _resources = new Resources();

        public virtual Resources Resources { get { return _resources; } }

        public object GetSystemService(string name)
        {
            switch (name)
            {
                // Each call makes a new manager, whereas Android hands back the same cached
                // service object for a context every time.
                case WifiService: return new Android.Net.Wifi.WifiManager();
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                default: return null;
            }
        }

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Host.RegisterReceiver(receiver, filter);
            // This always returns null here. Android returns the current sticky intent that
            // matches the filter, such as the last connectivity broadcast, and returns null only
            // when there is none.
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            Host.UnregisterReceiver(receiver);
        }
    }

    public class Intent
    {
        public Intent(string action) { Action = action; }

        public Intent(Context context, Type type) { Component = type; }

        public string Action { get; private set; }
        internal Type Component { get; private set; }
    }

    public class IntentFilter
    {
        public IntentFilter(string action) { Action = action; }

        internal string Action { get; private set; }
    }

    public abstract class BroadcastReceiver : IDisposable
    {
        public abstract void OnReceive(Context context, Intent intent);

        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute { }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Resources() { DisplayMetrics = new Android.Util.DisplayMetrics(); }

        public Android.Util.DisplayMetrics DisplayMetrics { get; private set; }

        public class Theme { }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        /// <summary>The file of a resource id, as "Resources/{type}/{name}.*" beside the exe.</summary>
        internal string GetPath(int id)
        {
            Type app = typeof(Resources).Assembly.GetTypes().First(t => t.Name == "Resource" && t.Namespace != "Android");
            foreach (Type type in app.GetNestedTypes())
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (field.IsLiteral && field.FieldType == typeof(int) && (int)field.GetRawConstantValue() == id)
                    {
                        string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", type.Name.ToLowerInvariant());
                        string file = Directory.Exists(folder) ? Directory.GetFiles(folder, field.Name + ".*").FirstOrDefault() : null;
                        if (file != null)
                            return file;
                    }
            throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }
    }
}

namespace Android.Util
{
    /// <summary>A fixed stand-in phone screen: 1080 x 1920 px at a density of 3.</summary>
    public class DisplayMetrics
    {
        public int WidthPixels = 1080;
        public int HeightPixels = 1920;
        public float ScaledDensity = 3f;
    }
}

namespace Android.Support.V4.Content.Res
{
    public static class ResourcesCompat
    {
        public static Drawable GetDrawable(Resources res, int id, Resources.Theme theme)
        {
            return new Drawable { Image = System.Drawing.Image.FromFile(res.GetPath(id)) };
        }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public class PersistableBundle { }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Xamarin merges library resource ids here; this app has no library resources.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int Content = 16908290;
        }
    }
}

namespace Android.Webkit { }
