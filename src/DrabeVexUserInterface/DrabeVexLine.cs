using Android.Content;
using Android.Views;
using Android.Widget;
using DrareBex.DrabeVexData;
using System;

namespace DrareBex.DrabeVexUserInterface
{
    /// <summary>
    /// The DrabeVexLine object is never added to a layout. Only the inner 3 px line view is placed in
    /// ll.
    /// </summary>
    public class DrabeVexLine : View
    {

        const int _V_MARGIN = 10;

        public DrabeVexLine(Context context, LinearLayout ll) : base(context)
        {
            try
            {
                View line = new View(Android.App.Application.Context);
                line.SetBackgroundColor(DrabeVexColors.BlueText);
                // The line is 3 raw pixels thick, not density-scaled. It gets 10 px of space above
                // and below.
                line.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 3);
                (line.LayoutParameters as LinearLayout.LayoutParams).SetMargins(0, _V_MARGIN, 0, _V_MARGIN);
                ll.AddView(line);
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        } //public DrabeVexLine(Context context, LinearLayout ll) : base(context)
    } //public class DrabeVexLine : View
} // namespace DrareBex.DrabeVexUserInterface
