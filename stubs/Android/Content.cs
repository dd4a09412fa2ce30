// Stands in for Android.Content (Context, Intent, receivers) and Android.Content.PM as the app calls them.
using System;
using System.Collections.Generic;
using Android.OS;
using AndroidStandIn;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, Append = 32768, WorldReadable = 1, WorldWriteable = 2 }

    /// <summary>Base of activities, services and the application; host services come from the Device.</summary>
    public abstract partial class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string LocationService = "location";
        public const string InputMethodService = "input_method";
        public const string TelephonyService = "phone";

        protected Context() { }
        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

        public virtual Context ApplicationContext => Device.Current?.Application ?? this;
        public virtual string PackageName => Device.Current?.PackageName;
        public virtual void StartActivity(Intent intent) => Device.Current.StartActivity(this, intent, null);
        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual ComponentName StartService(Intent service) => Device.Current.StartService(service);
    }

    public partial class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public sealed partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) { Type = type; }
        public Type Type { get; }
    }

    /// <summary>An intent: a component type or an action, data and extras.</summary>
    public partial class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        const string ActionChooser = "android.intent.action.CHOOSER";
        const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; SetData(uri); }
        public Intent(Context context, Type type) { ComponentType = type; }
        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Type = o.Type; ComponentType = o.ComponentType; chooserTarget = o.chooserTarget;
            if (o.extras != null) extras = new Bundle(o.extras);
        }

        Bundle extras;
        internal Intent chooserTarget;
        internal Type ComponentType { get; set; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public Bundle Extras => extras == null ? null : new Bundle(extras);
        Bundle ex => extras ??= new Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        internal Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent PutExtra(string name, string value) { ex.PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { ex.PutInt(name, value); return this; }
        public Intent PutExtra(string name, bool value) { ex.PutBoolean(name, value); return this; }
        public Intent PutExtras(Bundle extras) { ex.PutAll(extras); return this; }
        public bool HasExtra(string name) => extras != null && extras.ContainsKey(name);
        public string GetStringExtra(string name) => extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);
        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser) { chooserTarget = target }.PutExtra(ExtraTitle, title);
        public override string ToString() => "Intent { " + (Action ?? ComponentType?.Name) + (Data != null ? " " + Data : "") + (extras != null ? " " + extras : "") + " }";
    }

    public partial class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }
        void AddAction(string action) => actions.Add(action);
        internal bool HasAction(string action) => actions.Contains(action);
    }

    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
    [Flags] public enum PackageInfoFlags { Activities = 1 }
}

namespace Android.Content
{
    public abstract partial class Context
    {
        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public virtual Java.Lang.Object GetSystemService(string name) => Device.Current.SystemService(this, name);
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Device.Current.Preferences(name);
        public virtual ContentResolver ContentResolver => new ContentResolver();
        public Android.Content.Res.AssetManager Assets => new Android.Content.Res.AssetManager();
    }

    /// <summary>Opens file Uris; reading needs the granted storage permission.</summary>
    public partial class ContentResolver : Java.Lang.Object
    {
        public System.IO.Stream OpenInputStream(Android.Net.Uri uri)
        {
            if (!Device.Current.granted.Contains(Android.Manifest.Permission.ReadExternalStorage))
                throw new Java.Lang.SecurityException("Permission Denial: reading " + uri + " requires " + Android.Manifest.Permission.ReadExternalStorage);
            if (uri.Scheme != "file") throw new System.IO.FileNotFoundException("No content provider: " + uri);
            return System.IO.File.OpenRead(uri.Path);
        }
    }

    public partial interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }
    public partial interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }
}

namespace Android
{
    public static partial class Manifest
    {
        public static partial class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
        }
    }
}
