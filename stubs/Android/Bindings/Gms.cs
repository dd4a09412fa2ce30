// Stands in for Google Play services (Ads, Analytics, GCM, InstanceID), AdWords conversion tracking, the SQLite.Net Android platform, and the device side the bindings share.
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidStandIn;
using Xamarin.Bindings;

namespace Xamarin.Bindings
{
    internal static class StandIn
    {
        static readonly object gate = new();

        // An id the device keeps across starts: a file under the app's data dir.
        internal static string KeptId(string name)
        {
            lock (gate)
            {
                string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Device.Current.DataDir, ".standin")).FullName, name);
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }

        internal static void Post(Action a) => Device.Current.Post(a);
        // As Android does when an activity started for a result finishes.
        internal static void DeliverResult(Activity activity, int requestCode, Result resultCode, Intent data) => Post(() => activity.DoActivityResult(requestCode, resultCode, data));
    }
}

namespace Android.Gms.Ads
{
    public class AdListener : Java.Lang.Object { public virtual void OnAdLoaded() { } }
    public class AdRequest : Java.Lang.Object { public class Builder { public AdRequest Build() => new(); } }

    // A load completes at once; showing is recorded on the device.
    public class InterstitialAd : Java.Lang.Object
    {
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }
        public InterstitialAd(Context context) { }

        /// <summary>
        /// Every load succeeds, whatever the request or AdUnitId, and no failure callback is ever
        /// made; a real ad can fail to load.
        /// </summary>
        public void LoadAd(AdRequest request) => StandIn.Post(() => { IsLoaded = true; AdListener?.OnAdLoaded(); });

        public void Show()
        {
            if (!IsLoaded) return;
            IsLoaded = false;
            var d = Device.Current;
            lock (d.Interstitials) d.Interstitials.Add(AdUnitId);
            lock (d.Opened) d.Opened.Add("an interstitial ad " + AdUnitId);
        }
    }
}

namespace Android.Gms.Analytics
{
    public class Tracker : Java.Lang.Object
    {
        public void EnableExceptionReporting(bool enabled) { }
        public void EnableAdvertisingIdCollection(bool enabled) { }
    }

    public class GoogleAnalytics : Java.Lang.Object
    {
        public static GoogleAnalytics GetInstance(Context context) => new();
        public Tracker NewTracker(int configResId) => new();
        public void ReportActivityStart(Activity activity) { }
        public void ReportActivityStop(Activity activity) { }
    }
}

namespace Android.Gms.Gcm
{
    public static class GoogleCloudMessaging { public const string InstanceIdScope = "GCM"; }
    public abstract class GcmListenerService : Service { public virtual void OnMessageReceived(string from, Bundle data) { } }
}

namespace Android.Gms.Gcm.Iid
{
    public abstract class InstanceIDListenerService : Service { public virtual void OnTokenRefresh() { } }

    public class InstanceID : Java.Lang.Object
    {
        public static InstanceID GetInstance(Context context) => new();
        /// <summary>
        /// The sender and scope are ignored: one "gcm-" token is kept per app data dir, where
        /// Instance ID gets a token from Google's servers for each sender.
        /// </summary>
        public string GetToken(string authorizedEntity, string scope, Bundle extras) => "gcm-" + StandIn.KeptId("gcm-token");
    }
}

namespace Com.Google.Ads.Conversiontracking
{
    public static class AdWordsConversionReporter { public static void ReportWithConversionId(Context context, string conversionId, string label, string value, bool isRepeatable) { } }
}

namespace SQLite.Net.Platform.XamarinAndroid { public class SQLitePlatformAndroid { } }
