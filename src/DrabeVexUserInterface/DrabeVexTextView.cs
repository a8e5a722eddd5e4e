/*
 * Text label that sets its colours, a fixed size of 18 and its text on construction, and can
 * append itself to llParent. Update swaps the colours and text later, and GetWidth measures a
 * string with this view's own paint. Errors are logged and rethrown as a plain Exception.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using DrareBex.DrabeVexData;
using System;

namespace DrareBex.DrabeVexUserInterface
{
    /// <summary>
    /// Class for handling the text views with custom size
    /// </summary>
    class DrabeVexTextView : TextView
    {
        public const int FONT_SIZE = 18;
        public DrabeVexTextView(Context context, LinearLayout llParent,
            Color back_color, Color text_color, string text) : base(context)
        {
            try
            {
                SetBackgroundColor(back_color);
                SetTextColor(text_color);
                TextSize = FONT_SIZE;
                Text = text;
                // A null parent leaves the label detached for the caller to place.
                if (llParent != null)
                {
                    llParent.AddView(this);
                }
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }

        public void Update(Color back_color, Color text_color, string text)
        {
            try
            {
                SetBackgroundColor(back_color);
                SetTextColor(text_color);
                Text = text;
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }

        public int GetWidth(string text)
        {
            try
            {
                Rect bounds = new Rect();
                // Measures the tight glyph box at this view's current size and typeface, so the
                // result can be narrower than the advance width Paint.MeasureText reports. A null
                // text fails on text.Length.
                Paint.GetTextBounds(text, 0, text.Length, bounds);
                return bounds.Width();
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }
    } //class DrabeVexTextView: TextView
} //namespace DrareBex.DrabeVexUserInterface
