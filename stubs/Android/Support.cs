// Stands in for the Android Support libraries v4/v7 (fragments, compat helpers, drawer, app-compat activity) as the app calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using AndroidStandIn;

namespace Android.Support.V4.App
{
    /// <summary>A fragment; the FragmentManager attaches it and creates its view at once.</summary>
    public partial class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        public Android.App.Activity Activity { get; internal set; }
        public Bundle Arguments { get; set; }
        public View View { get; internal set; }
        public FragmentManager FragmentManager { get; internal set; }
        public bool IsVisible => Activity != null && View != null && View.Shown && (View.Parent != null || this is DialogFragment);
        public Context Context => Activity;
        public Resources Resources => Activity?.Resources ?? throw new Java.Lang.IllegalStateException("Fragment " + GetType().Name + " not attached to Activity");
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public void StartActivityForResult(Intent intent, int requestCode) => Activity.StartActivityForResult(intent, requestCode);
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        public virtual void OnAttach(Android.App.Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        internal bool started, resumed;
    }

    public partial class FragmentManager : Java.Lang.Object
    {
        internal readonly Android.App.Activity activity;
        internal readonly List<(Fragment f, int container)> added = new List<(Fragment, int)>();
        internal FragmentManager(Android.App.Activity activity) { this.activity = activity; }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        internal void Attach(Fragment f, int containerId, string tag)
        {
            f.Activity = activity; f.FragmentManager = this;
            added.Add((f, containerId));
            f.OnAttach(activity);
            f.OnCreate(null);
            if (f is DialogFragment df) df.MakeDialog();
            var container = containerId == 0 ? null : activity.FindViewById(containerId) as ViewGroup;
            var v = f.OnCreateView(LayoutInflater.FromContext(activity), container, null);
            f.View = v;
            if (v != null)
            {
                if (container != null) container.AddView(v);
            }
            f.OnActivityCreated(null);
            if (activity.started) StartF(f);
            if (activity.resumed) ResumeF(f);
        }
        internal void Detach(Fragment f)
        {
            if (!added.Any(x => x.f == f)) return;
            PauseF(f); StopF(f);
            if (f.View?.Parent is ViewGroup p) p.RemoveView(f.View);
            f.OnDestroyView();
            f.View = null;
            added.RemoveAll(x => x.f == f);
            f.OnDestroy();
            f.OnDetach();
            f.FragmentManager = null;
            // Android commits later, so code after a Commit still finds the old fragment attached.
            Device.Current.Post(() => { if (f.FragmentManager == null) f.Activity = null; });
        }
        static void StartF(Fragment f) { if (!f.started) { f.started = true; f.OnStart(); } }
        static void ResumeF(Fragment f) { if (!f.resumed) { f.resumed = true; f.OnResume(); } }
        static void PauseF(Fragment f) { if (f.resumed) { f.resumed = false; f.OnPause(); } }
        static void StopF(Fragment f) { if (f.started) { f.started = false; f.OnStop(); } }
        List<Fragment> All => added.Select(x => x.f).ToList();
        internal void DispatchStart() => All.ForEach(StartF);
        internal void DispatchResume() => All.ForEach(ResumeF);
        internal void DispatchPause() => All.ForEach(PauseF);
        internal void DispatchStop() => All.ForEach(StopF);
        internal void DispatchDestroy() => All.ForEach(Detach);
    }

    /// <summary>Operations run at once on Commit.</summary>
    public partial class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager fm;
        readonly List<Action> ops = new List<Action>();
        internal FragmentTransaction(FragmentManager fm) { this.fm = fm; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(() =>
            {
                foreach (var old in fm.added.Where(x => x.container == containerViewId).Select(x => x.f).ToList()) fm.Detach(old);
                fm.Attach(fragment, containerViewId, tag);
            });
            return this;
        }
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { ops.Add(() => fm.Attach(fragment, containerViewId, tag)); return this; }
        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);
        public FragmentTransaction Remove(Fragment fragment) { ops.Add(() => fm.Detach(fragment)); return this; }
        public int Commit() { foreach (var op in ops) op(); ops.Clear(); return 0; }
        public int CommitAllowingStateLoss() => Commit();
    }

    /// <summary>A fragment shown as the Device's showing dialog.</summary>
    public partial class DialogFragment : Fragment
    {
        public DialogFragment() { }
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        internal void MakeDialog() { Dialog = OnCreateDialog(null); Dialog.owner = this; }
        public void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(this, tag).Commit();
            if (View != null) Dialog.SetContentView(View);
            Device.Current.ShowDialog(this);
        }
        public virtual void Dismiss()
        {
            Device.Current.DismissDialog(this);
            FragmentManager?.Detach(this);
        }
    }

    public partial class FragmentActivity : Android.App.Activity
    {
        public FragmentActivity() { }
        FragmentManager fm;
        public FragmentManager SupportFragmentManager => fm ??= new FragmentManager(this);
        internal override FragmentManager Fragments => fm;
    }

    public static partial class ActivityCompat
    {
        /// <summary>Grants what is asked and answers OnRequestPermissionsResult on the UI thread, as if the user allowed it.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            lock (Device.Current.granted) foreach (var p in permissions) Device.Current.granted.Add(p);
            Device.Current.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray()));
        }
    }

    /// <summary>Notifications built as Android's compat builder does; Extras keep title and texts.</summary>
    public static partial class NotificationCompat
    {
        public abstract partial class Style : Java.Lang.Object { internal abstract void Apply(Notification n); }
        public partial class BigTextStyle : Style
        {
            string text;
            public BigTextStyle BigText(string cs) { text = cs; return this; }
            internal override void Apply(Notification n) { if (text != null) n.Extras.PutString("android.bigText", text); }
        }
        public partial class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            Style style;
            public Builder(Context context) { }
            public Builder SetSmallIcon(int icon) { n.Extras.PutInt("android.icon", icon); return this; }
            public Builder SetContentTitle(string title) { n.Extras.PutString("android.title", title); return this; }
            public Builder SetContentText(string text) { n.Extras.PutString("android.text", text); return this; }
            public Builder SetTicker(string tickerText) { n.TickerText = tickerText; return this; }
            public Builder SetStyle(Style s) { style = s; return this; }
            public Builder SetAutoCancel(bool autoCancel) { n.autoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Notification Build() { style?.Apply(n); return n; }
        }
    }
}

namespace Android.Support.V4.Content
{
    public static partial class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            lock (Device.Current.granted) return Device.Current.granted.Contains(permission) ? Permission.Granted : Permission.Denied;
        }
        public static Android.Graphics.Color GetColor(Context context, int id) => context.Resources.GetColor(id);
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
    }

    public partial class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager instance = new LocalBroadcastManager();
        public static LocalBroadcastManager GetInstance(Context context) => instance;
        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Device.Current.Register(receiver, filter);
        public void UnregisterReceiver(BroadcastReceiver receiver) => Device.Current.Unregister(receiver);
        public bool SendBroadcast(Intent intent) => Device.Current.SendBroadcast(intent, true);
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>The content is child 0; later children are drawers, shown on the console only while open.</summary>
    public partial class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0, LockModeLockedClosed = 1, LockModeLockedOpen = 2;
        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public class DrawerOpenedEventArgs : EventArgs { }
        public class DrawerClosedEventArgs : EventArgs { }
        public class DrawerSlideEventArgs : EventArgs { }
        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;
        public event EventHandler<DrawerSlideEventArgs> DrawerSlide;
        internal readonly HashSet<View> open = new HashSet<View>();
        internal override LayoutParams DefaultParams() => new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        internal int lockMode;
        public void SetDrawerLockMode(int mode) { lockMode = mode; if (mode == LockModeLockedClosed) CloseDrawers(); }
        public bool IsDrawerOpen(View drawer) => drawer != null && open.Contains(drawer);
        public void OpenDrawer(View drawer)
        {
            if (drawer == null || !open.Add(drawer)) return;
            DrawerSlide?.Invoke(this, new DrawerSlideEventArgs());
            DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs());
        }
        void CloseDrawer(View drawer)
        {
            if (drawer == null || !open.Remove(drawer)) return;
            DrawerSlide?.Invoke(this, new DrawerSlideEventArgs());
            DrawerClosed?.Invoke(this, new DrawerClosedEventArgs());
        }
        public void CloseDrawers() { foreach (var d in open.ToList()) CloseDrawer(d); }
        internal bool IsDrawer(View child) => Children.FirstOrDefault() != child;
    }
}

namespace Android.Support.V7.App
{
    public partial class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        ActionBar bar;
        public ActionBar SupportActionBar => bar ??= new ActionBar(this);
        internal override View ActionBarView => bar?.shown == true && bar.showCustom ? bar.CustomView : null;
    }
    public partial class ActionBarActivity : AppCompatActivity { }

    /// <summary>The action bar with its custom view (the console shows the custom view's views).</summary>
    public partial class ActionBar : Java.Lang.Object
    {
        readonly Context context;
        internal bool shown = true, showCustom;
        internal ActionBar(Context context) { this.context = context; }
        public View CustomView { get; private set; }
        public int Height => 0;
        public void SetCustomView(int resId) => CustomView = LayoutInflater.FromContext(context).Inflate(resId, null);
        public void SetCustomView(View view) => CustomView = view;
        public void SetDisplayShowCustomEnabled(bool b) => showCustom = b;
        public void SetDisplayShowTitleEnabled(bool b) { }
        public void SetDisplayShowHomeEnabled(bool b) { }
        public void SetDisplayUseLogoEnabled(bool b) { }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
        public void Hide() => shown = false;
        public void Show() => shown = true;
    }

    /// <summary>The app-compat alert dialog: the platform one under the support name.</summary>
    public partial class AlertDialog : Android.App.AlertDialog
    {
        internal AlertDialog(Context context) : base(context) { }

        public partial class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Context context) : base(context) { }
        }
    }
}
