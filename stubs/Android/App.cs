// Stands in for Android.App (activities, application, services, manifest attributes) as the app calls it.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidStandIn;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    /// <summary>An activity; the Device drives its lifecycle through the internal Do* calls.</summary>
    public partial class Activity : ContextWrapper
    {
        public Activity() { }
        public Activity(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual Intent Intent { get; set; }
        public bool IsFinishing { get; internal set; }
        internal bool resumed, started;
        internal Result resultCode = Result.Canceled;
        internal Intent resultData;
        internal int? requestCodeForCaller;   // set when started by StartActivityForResult
        internal Activity caller;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual void OnLowMemory() { }

        public virtual void Finish() => Device.Current.FinishActivity(this);
        public void SetResult(Result resultCode) { this.resultCode = resultCode; }
        public void SetResult(Result resultCode, Intent data) { this.resultCode = resultCode; resultData = data; }
        public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.Current.StartActivity(this, intent, requestCode);
        public virtual void StartActivityForResult(Type type, int requestCode) => StartActivityForResult(new Intent(this, type), requestCode);
        // Posts go to the device that made this activity: dropped once it is disposed, as the process is gone.
        readonly Device device = Device.Current;
        public void RunOnUiThread(Action action) { if (device.OnUiThread) action(); else device.Post(action); }
        public Application Application => Device.Current?.Application;

        // Views: the content view, the window, the inflater.
        internal View content;
        public void SetContentView(int layoutResID) => content = LayoutInflater.Inflate(layoutResID, null);
        public void SetContentView(View view) => content = view;
        public View FindViewById(int id) => content?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public LayoutInflater LayoutInflater => LayoutInflater.FromContext(this);
        public Window Window { get; } = new Window();
        public override Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;
        public PackageManager PackageManager => new PackageManager();
        internal View focus;
        public View CurrentFocus => focus != null && content != null && content.FindViewById(focus.Id) == focus ? focus : null;
        internal virtual Android.Support.V4.App.FragmentManager Fragments => null;
        internal virtual View ActionBarView => null;

        internal void DoCreate(Bundle b) => OnCreate(b);
        internal void DoStart() { if (!started) { started = true; OnStart(); Fragments?.DispatchStart(); } }
        internal void DoRestart() { if (!started) OnRestart(); }
        internal void DoResume() { if (!resumed) { resumed = true; OnResume(); Fragments?.DispatchResume(); OnPostResume(); } }
        internal void DoPause() { if (resumed) { resumed = false; Fragments?.DispatchPause(); OnPause(); } }
        internal void DoStop() { if (started) { started = false; Fragments?.DispatchStop(); OnStop(); } }
        internal void DoDestroy() { Fragments?.DispatchDestroy(); OnDestroy(); }
        internal void DoNewIntent(Intent i) => OnNewIntent(i);
        internal void DoActivityResult(int requestCode, Result result, Intent data) => OnActivityResult(requestCode, result, data);
    }

    public partial class Application : ContextWrapper
    {
        public Application() { }
        public Application(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public virtual void OnCreate() { }
        public virtual void OnLowMemory() { }
    }

    public abstract partial class Service : ContextWrapper
    {
        protected Service() { }
        protected Service(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
    }

    /// <summary>A service whose OnHandleIntent runs on a worker thread (the Device starts it).</summary>
    public abstract partial class IntentService : Service
    {
        protected IntentService() { }
        protected IntentService(string name) { }
        protected IntentService(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        protected abstract void OnHandleIntent(Intent intent);
        internal void DoHandleIntent(Intent intent) => OnHandleIntent(intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
        public string Icon { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class BroadcastReceiverAttribute : Attribute { }
}
