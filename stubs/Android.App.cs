// Stand-in for Android's app classes (Android.App): Activity, Application and the attributes, the
// members that src/ calls. An activity's lifecycle and its posts to the UI thread go through the
// host (ActivityThread.cs).
using System;
using System.Xml;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    public class ActionBar
    {
        internal Drawable Background;

        public void SetBackgroundDrawable(Drawable drawable) { Background = drawable; }
    }

    public class Activity : Context
    {
        readonly FrameLayout _content;

        public Activity()
        {
            ActionBar = new ActionBar();
            FrameLayout decor = new FrameLayout(this);
            _content = new FrameLayout(this) { Id = Android.Resource.Id.Content };
            decor.AddView(_content);
            Window = new Window(decor);
        }

        public override Resources Resources { get { return Application.Context.Resources; } }
        public string Title { get; set; }
        public ActionBar ActionBar { get; private set; }
        public Window Window { get; private set; }

        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        /// <summary>
        /// This is empty in this stub, so an activity that doesn't override it stays where it is on
        /// back. Android's default finishes the activity.
        /// </summary>
        public virtual void OnBackPressed() { }

        internal void PerformCreate() { OnCreate(null); }
        internal void PerformStart() { OnStart(); }
        internal void PerformRestart() { OnRestart(); }
        internal void PerformResume() { OnResume(); }
        internal void PerformPause() { OnPause(); }
        internal void PerformStop() { OnStop(); }
        internal void PerformDestroy() { OnDestroy(); }

        /// <summary>Inflates the layout file's root element (a widget) into the content frame.</summary>
        public void SetContentView(int layoutResId)
        {
            XmlDocument layout = new XmlDocument();
            layout.Load(Resources.GetPath(layoutResId));
            string name = layout.DocumentElement.LocalName;
            Type type = typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(View).Assembly.GetType("Android.Views." + name);
            _content.Children.Clear();
            // Only the root element is inflated, without its attributes or child elements. Android
            // builds the whole tree that the layout file describes.
            _content.AddView((View)Activator.CreateInstance(type, this));
        }

        public void StartActivity(Intent intent) { Host.StartActivity(intent); }

        public void RunOnUiThread(Action action) { Host.RunOnUiThread(action); }

        public bool MoveTaskToBack(bool nonRoot)
        {
            Host.MoveTaskToBack();
            return true;
        }
    }
}
