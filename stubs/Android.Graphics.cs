// Stand-in for Android's graphics (Android.Graphics, Android.Graphics.Drawables): the members that
// src/ calls. Bitmaps and canvases hand on to Mono's System.Drawing, so a view drawn into a bitmap
// holds the real drawing; a Canvas made without a bitmap draws nothing.
using System;
using D = System.Drawing;

namespace Android.Graphics
{
    public struct Color
    {
        public byte A, R, G, B;

        public Color(int r, int g, int b) : this(r, g, b, 255) { }

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a;
        }

        static Color Named(D.KnownColor known)
        {
            D.Color c = D.Color.FromKnownColor(known);
            return new Color(c.R, c.G, c.B, c.A);
        }

        public static Color Black { get { return Named(D.KnownColor.Black); } }
        public static Color Coral { get { return Named(D.KnownColor.Coral); } }
        public static Color Firebrick { get { return Named(D.KnownColor.Firebrick); } }
        public static Color Gold { get { return Named(D.KnownColor.Gold); } }
        public static Color Green { get { return Named(D.KnownColor.Green); } }
        public static Color LightGray { get { return Named(D.KnownColor.LightGray); } }
        public static Color LightSlateGray { get { return Named(D.KnownColor.LightSlateGray); } }
        public static Color MediumSeaGreen { get { return Named(D.KnownColor.MediumSeaGreen); } }
        public static Color MidnightBlue { get { return Named(D.KnownColor.MidnightBlue); } }
        public static Color OrangeRed { get { return Named(D.KnownColor.OrangeRed); } }
        public static Color PowderBlue { get { return Named(D.KnownColor.PowderBlue); } }
        public static Color Red { get { return Named(D.KnownColor.Red); } }
        public static Color Silver { get { return Named(D.KnownColor.Silver); } }
        public static Color SteelBlue { get { return Named(D.KnownColor.SteelBlue); } }
        public static Color Teal { get { return Named(D.KnownColor.Teal); } }
        public static Color White { get { return Named(D.KnownColor.White); } }
        public static Color Yellow { get { return Named(D.KnownColor.Yellow); } }

        public static bool operator ==(Color a, Color b) { return a.Equals(b); }
        public static bool operator !=(Color a, Color b) { return !a.Equals(b); }
        public override bool Equals(object o) { return o is Color && ((Color)o).ToArgb() == ToArgb(); }
        public override int GetHashCode() { return ToArgb(); }
        public int ToArgb() { return (A << 24) | (R << 16) | (G << 8) | B; }
        public override string ToString() { return "#" + ToArgb().ToString("X8"); }
        internal D.Color ToDrawing() { return D.Color.FromArgb(A, R, G, B); }
    }

    public class PorterDuff
    {
        public enum Mode { Clear }
    }

    public class Rect
    {
        public int Left, Top, Right, Bottom;
        public int Width() { return Right - Left; }
    }

    public class RectF
    {
        public float Left, Top, Right, Bottom;

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
    }

    public class Paint
    {
        public enum Style { Fill, Stroke }

        public bool AntiAlias;
        public float TextSize = 12;
        public Color Color = Color.Black;
        public float StrokeWidth = 1;
        internal Style PaintStyle = Style.Fill;

        public void SetStyle(Style style) { PaintStyle = style; }

        /// <summary>Measures text[start..end) at TextSize pixels with the machine's sans-serif font.</summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            using (D.Bitmap scratch = new D.Bitmap(1, 1))
            using (D.Graphics g = D.Graphics.FromImage(scratch))
            using (D.Font font = new D.Font(D.FontFamily.GenericSansSerif, TextSize, D.GraphicsUnit.Pixel))
            {
                D.SizeF size = g.MeasureString(text.Substring(start, end - start), font, D.PointF.Empty, D.StringFormat.GenericTypographic);
                // The box is the typographic size of the whole string, placed wholly above the
                // baseline from minus its height to 0. Android gives the tight ink bounds of the
                // glyphs, and their bottom goes below zero for descenders.
                bounds.Left = 0;
                bounds.Top = -(int)Math.Ceiling(size.Height);
                bounds.Right = (int)Math.Ceiling(size.Width);
                bounds.Bottom = 0;
            }
        }

        internal D.Pen Pen() { return new D.Pen(Color.ToDrawing(), StrokeWidth); }
        internal D.Brush Brush() { return new D.SolidBrush(Color.ToDrawing()); }
    }

    public class Bitmap
    {
        public class Config
        {
            public static readonly Config Argb8888 = new Config();
        }

        internal readonly D.Bitmap Image;

        Bitmap(D.Bitmap image) { Image = image; }

        public int Width { get { return Image.Width; } }
        public int Height { get { return Image.Height; } }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(new D.Bitmap(width, height, D.Imaging.PixelFormat.Format32bppArgb));
        }
    }

    public class Canvas
    {
        readonly D.Graphics _g;

        public Canvas() { }

        public Canvas(Bitmap bitmap)
        {
            _g = D.Graphics.FromImage(bitmap.Image);
        }

        void DrawShape(Paint paint, Action<D.Pen> stroke, Action<D.Brush> fill)
        {
            if (_g == null)
                return;
            _g.SmoothingMode = paint.AntiAlias ? D.Drawing2D.SmoothingMode.AntiAlias : D.Drawing2D.SmoothingMode.None;
            if (paint.PaintStyle == Android.Graphics.Paint.Style.Stroke)
                using (D.Pen pen = paint.Pen()) stroke(pen);
            else
                using (D.Brush brush = paint.Brush()) fill(brush);
        }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            // The paint is ignored here, while Android applies its alpha and filtering when it
            // draws the bitmap.
            if (_g != null)
                _g.DrawImage(bitmap.Image, left, top);
        }

        /// <summary>Clear, the one mode that the app uses, erases to transparent whatever the colour.</summary>
        public void DrawColor(Color color, PorterDuff.Mode mode)
        {
            if (_g != null)
                _g.Clear(D.Color.Transparent);
        }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
            DrawShape(paint, p => _g.DrawRectangle(p, left, top, right - left, bottom - top),
                b => _g.FillRectangle(b, left, top, right - left, bottom - top));
        }

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
            DrawShape(paint, p => _g.DrawEllipse(p, cx - radius, cy - radius, 2 * radius, 2 * radius),
                b => _g.FillEllipse(b, cx - radius, cy - radius, 2 * radius, 2 * radius));
        }

        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint)
        {
            float w = oval.Right - oval.Left, h = oval.Bottom - oval.Top;
            // useCenter is ignored here: fill always draws a pie wedge and stroke draws only the
            // arc. Android fills the chord-closed segment when useCenter is false, and strokes
            // lines to the centre when it is true.
            DrawShape(paint, p => _g.DrawArc(p, oval.Left, oval.Top, w, h, startAngle, sweepAngle),
                b => _g.FillPie(b, oval.Left, oval.Top, w, h, startAngle, sweepAngle));
        }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
            if (_g == null)
                return;
            // The smoothing mode is not set from paint.AntiAlias here, so the line keeps whatever
            // mode the last shape left. On Android each line follows its own paint.
            using (D.Pen pen = paint.Pen())
                _g.DrawLine(pen, startX, startY, stopX, stopY);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        internal D.Image Image;
    }

    public class ColorDrawable : Drawable
    {
        public Color Color;

        public ColorDrawable(Color color) { Color = color; }
    }
}
