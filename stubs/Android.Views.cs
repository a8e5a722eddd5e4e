// Stand-in for Android's views and widgets (Android.Views, Android.Widget): the members that src/
// calls. Views keep their properties and children; the host (ActivityThread) prints them and draws
// the views that draw themselves.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum GravityFlags { Center = 17 }

    public class View
    {
        internal int Id;
        internal Color? BackgroundColor;

        public View(Context context) { Context = context; }

        public Context Context { get; private set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public void SetBackgroundColor(Color color) { BackgroundColor = color; }

        /// <summary>
        /// Only OnDraw runs here, so neither the background colour nor any child view is drawn.
        /// Android's Draw also paints the background and draws the children.
        /// </summary>
        public void Draw(Canvas canvas) { OnDraw(canvas); }

        protected virtual void OnDraw(Canvas canvas) { }

        public T FindViewById<T>(int id) where T : View
        {
            if (Id == id)
                return this as T;
            ViewGroup group = this as ViewGroup;
            if (group != null)
                foreach (View child in group.Children)
                {
                    T found = child.FindViewById<T>(id);
                    if (found != null)
                        return found;
                }
            return null;
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public void AddView(View child) { Children.Add(child); }

        public View GetChildAt(int index) { return index < Children.Count ? Children[index] : null; }

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public class Window
    {
        public Window(View decorView) { DecorView = decorView; }

        public View DecorView { get; private set; }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public Orientation Orientation { get; set; }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public GravityFlags Gravity { get; set; }
            public float Weight { get; set; }
            public int TopMargin { get; set; }
            internal int LeftMargin, RightMargin, BottomMargin;

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom;
            }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }

    public class TextView : View
    {
        float _textSize;
        internal Color TextColor = Color.Black;

        public TextView(Context context) : base(context)
        {
            Paint = new Paint();
        }

        public string Text { get; set; }
        public GravityFlags Gravity { get; set; }
        public Paint Paint { get; private set; }

        /// <summary>In scaled pixels: the paint's size is this times the screen's scaled density.</summary>
        public float TextSize
        {
            // The getter gives back the scaled-pixel value that was set. Android's TextSize
            // returns the size in pixels, which here would be three times larger.
            get { return _textSize; }
            set
            {
                _textSize = value;
                Paint.TextSize = value * Context.Resources.DisplayMetrics.ScaledDensity;
            }
        }

        public void SetTextColor(Color color) { TextColor = color; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        internal Drawable Drawable;
        internal Color? ColorFilter;

        public ImageView(Context context) : base(context) { }

        public void SetImageDrawable(Drawable drawable) { Drawable = drawable; }

        public void SetColorFilter(Color color) { ColorFilter = color; }
    }
}
