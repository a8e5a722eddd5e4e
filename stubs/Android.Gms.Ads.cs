// Stand-in for Google Mobile Ads (Android.Gms.Ads): a banner view that takes its settings and an ad
// request and serves no ad.
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdListener
    {
        public virtual void OnAdOpened() { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdView : ViewGroup
    {
        public AdView(Context context) : base(context) { }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }

        public void LoadAd(AdRequest request) { }
        public void Resume() { }
        public void Pause() { }
        public void Destroy() { }
    }
}
