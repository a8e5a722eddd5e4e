using Android.Content;
using Android.Views;
using Android.Widget;
using DrareBex.DrabeVexData;
using System;

namespace DrareBex.DrabeVexUserInterface
{
    /// <summary>
    /// Builds the screen skeleton inside fl. The upper 3/4 of the screen height holds a scrolling
    /// area that contains llContent. The lower 1/4 is llAd, placed below a 10 px top margin.
    /// </summary>
    public class DrabeVexCommonViews
    {
        const int _V_MARGIN = 10;
        public DrabeVexCommonViews(Context context, FrameLayout fl, LinearLayout llContent, LinearLayout llAd)
        {
            try
            {
                var ll = new LinearLayout(Android.App.Application.Context);
                ll.SetBackgroundColor(DrabeVexColors.WhiteBackLayout);
                ll.Orientation = Orientation.Vertical;
                fl.AddView(ll);

                // For example, a screen height of 1920 gives 1440 px for the scroll area and 480
                // px for llAd. Together with the margin, the total is 10 px more than the screen
                // height.
                var scrollParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                {
                    Height = Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels * 3 / 4
                };

                LinearLayout llScroll = new LinearLayout(Android.App.Application.Context)
                {
                    Orientation = Orientation.Vertical,
                    LayoutParameters = scrollParams
                };
                llScroll.SetBackgroundColor(DrabeVexColors.WhiteBackLayout);
                ll.AddView(llScroll);
                var sv = new ScrollView(Android.App.Application.Context);
                llScroll.AddView(sv);

                llContent.SetBackgroundColor(DrabeVexColors.WhiteBackLayout);
                llContent.Orientation = Orientation.Vertical;
                // A ScrollView may hold only one direct child, so any further content must be
                // added to llContent and not to sv.
                sv.AddView(llContent);

                llAd.SetBackgroundColor(DrabeVexColors.WhiteBackLayout);
                llAd.Orientation = Orientation.Vertical;
                var adParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                {
                    TopMargin = _V_MARGIN,
                    Height = Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels / 4
                };

                llAd.LayoutParameters = adParams;
                ll.AddView(llAd);

            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }
    } //public class DrabeVexCommonViews
} //namespace DrareBex.DrabeVexUserInterface
