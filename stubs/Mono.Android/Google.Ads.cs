// Stands in for Xamarin.GooglePlayServices.Ads and Xamarin.Android.Support's NotificationManagerCompat:
// an ad request "loads" a blank ad at once, Show records the ad and closes it; notifications go to the device.
using Android.Content;
using Android.Views;
using Stubs;

namespace Android.Gms.Ads
{
    public class AdListener
    {
        public virtual void OnAdLoaded() { }
        public virtual void OnAdClosed() { }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdView : View
    {
        internal bool Loaded;
        public AdView(Context context) : base(context) { }
        public string AdUnitId { get; set; }
        public AdSize AdSize { get; set; }
        public AdListener AdListener { get; set; }
        /// <summary>
        /// Every request succeeds, with OnAdLoaded posted at once and nothing fetched, unlike the
        /// Google Mobile Ads SDK, which loads an ad over the network and can report a failure.
        /// </summary>
        public void LoadAd(AdRequest request) => Phone.Post(() => { Loaded = true; AdListener?.OnAdLoaded(); });
    }

    public class InterstitialAd
    {
        public InterstitialAd(Context context) { }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }
        public bool IsLoading { get; private set; }

        public void LoadAd(AdRequest request)
        {
            IsLoading = true;
            Phone.Post(() => { IsLoading = false; IsLoaded = true; AdListener?.OnAdLoaded(); });
        }

        public void Show()
        {
            IsLoaded = false;
            Phone.Event("interstitial ad shown: " + AdUnitId);
            Phone.Post(() => AdListener?.OnAdClosed());
        }
    }
}

namespace Android.Support.V4.App
{
    public class NotificationManagerCompat
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        public void Notify(int id, Android.App.Notification notification) => Phone.Notify(notification);
    }
}
