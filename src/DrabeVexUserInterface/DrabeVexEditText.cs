/*
 * Editable text field set up in one call: the constructor applies the background and text colours,
 * a fixed size of 18 (scaled pixels, the TextView default unit) and the starting text. It then
 * appends itself to llParent when one is given. Update later changes the colours and text but
 * leaves the size alone.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using DrareBex.DrabeVexData;
using System;

namespace DrareBex.DrabeVexUserInterface
{
    class DrabeVexEditText : EditText
    {
        const int _FONTSIZE = 18;
        public DrabeVexEditText(Context context, LinearLayout llParent, Color back_color, Color text_color,
            string text) : base(context)
        {
            try
            {
                SetBackgroundColor(back_color);
                SetTextColor(text_color);
                TextSize = _FONTSIZE;
                Text = text;
                // A null parent leaves the field detached, so the caller can add it with its own
                // layout parameters.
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
    } //class DrabeVexEditText : EditText
}//namespace DrareBex.DrabeVexUserInterface
