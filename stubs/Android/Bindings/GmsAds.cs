// Stands in for Google Play services Ads (Android.Gms.Ads interstitials): a plain ads service whose loads complete at once.
using Android.Content;
using Xamarin.Bindings;

namespace Android.Gms.Ads
{
    public class AdListener : Java.Lang.Object
    {
        public virtual void OnAdLoaded() { }
        public virtual void OnAdClosed() { }
        public virtual void OnAdFailedToLoad(int errorCode) { }
        public virtual void OnAdOpened() { }
    }

    public class AdRequest : Java.Lang.Object
    {
        AdRequest() { }
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }

    public class InterstitialAd : Java.Lang.Object
    {
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }
        public InterstitialAd(Context context) { }

        public void LoadAd(AdRequest request) => StandIn.Post(() => { IsLoaded = true; AdListener?.OnAdLoaded(); });

        // Shown means recorded on the device; the stand-in's ad opens and closes at once.
        public void Show()
        {
            if (!IsLoaded) return;
            IsLoaded = false;
            var d = AndroidStandIn.Device.Current;
            if (d != null) { lock (d.Interstitials) d.Interstitials.Add(AdUnitId); lock (d.Opened) d.Opened.Add("an interstitial ad " + AdUnitId); }
            StandIn.Post(() => { AdListener?.OnAdOpened(); AdListener?.OnAdClosed(); });
        }
    }
}
