// Stands in for Google Play services Analytics and GCM (Android.Gms.Analytics, Android.Gms.Gcm, Android.Gms.Gcm.Iid), AdWords conversion tracking and the SQLite.Net Android platform.
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Bindings;

namespace Android.Gms.Analytics
{
    public class Tracker : Java.Lang.Object
    {
        public void EnableExceptionReporting(bool enabled) { }
        public void EnableAdvertisingIdCollection(bool enabled) { }
    }

    public class GoogleAnalytics : Java.Lang.Object
    {
        static readonly GoogleAnalytics instance = new GoogleAnalytics();
        public static GoogleAnalytics GetInstance(Context context) => instance;
        public Tracker NewTracker(int configResId) => new Tracker();
        public void ReportActivityStart(Activity activity) { }
        public void ReportActivityStop(Activity activity) { }
    }
}

namespace Android.Gms.Gcm
{
    public static class GoogleCloudMessaging { public const string InstanceIdScope = "GCM"; }

    // A GCM message reaches OnMessageReceived.
    public abstract class GcmListenerService : Service
    {
        public virtual void OnMessageReceived(string from, Bundle data) { }
    }
}

namespace Android.Gms.Gcm.Iid
{
    public abstract class InstanceIDListenerService : Service
    {
        public virtual void OnTokenRefresh() { }
    }

    // Tokens are stable per device (kept under the data dir).
    public class InstanceID : Java.Lang.Object
    {
        static readonly InstanceID instance = new InstanceID();
        public static InstanceID GetInstance(Context context) => instance;
        public string GetToken(string authorizedEntity, string scope, Bundle extras) => "gcm-" + StandIn.KeptId("gcm-token");
    }
}

namespace Com.Google.Ads.Conversiontracking
{
    public static class AdWordsConversionReporter
    {
        public static void ReportWithConversionId(Context context, string conversionId, string label, string value, bool isRepeatable) { }
    }
}

namespace SQLite.Net.Platform.XamarinAndroid
{
    public class SQLitePlatformAndroid { }
}
