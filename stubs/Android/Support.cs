// Stands in for the Android Support libraries v4/v7 (fragments, permissions, notifications) as the app calls them.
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

namespace Android.Support.V4.App;

// A fragment; the FragmentManager attaches it and creates its view at once.
public class Fragment : Java.Lang.Object
{
	public Activity Activity { get; internal set; }
	public Bundle Arguments { get; set; }
	public View View { get; internal set; }
	public FragmentManager FragmentManager { get; internal set; }
	public bool IsVisible => Activity != null && View != null && View.Shown && (View.Parent != null || this is DialogFragment);
	public Resources Resources => Activity?.Resources ?? throw new Java.Lang.IllegalStateException("Fragment " + GetType().Name + " not attached to Activity");
	public string GetString(int resId) => Resources.GetString(resId);
	public void StartActivityForResult(Intent intent, int requestCode) => Activity.StartActivityForResult(intent, requestCode);

	public virtual void OnAttach(Activity activity) { }
	public virtual void OnCreate(Bundle savedInstanceState) { }
	public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
	public virtual void OnActivityCreated(Bundle savedInstanceState) { }
	public virtual void OnStart() { }
	public virtual void OnResume() { }
	public virtual void OnPause() { }
	public virtual void OnStop() { }
	public virtual void OnDestroy() { }
	internal bool started, resumed;
}

public class FragmentManager(Activity activity) : Java.Lang.Object
{
	internal readonly List<(Fragment f, int container)> added = new();
	public FragmentTransaction BeginTransaction() => new(this);

	internal void Attach(Fragment f, int containerId)
	{
		f.Activity = activity; f.FragmentManager = this;
		added.Add((f, containerId));
		f.OnAttach(activity);
		f.OnCreate(null);
		if (f is DialogFragment df) df.MakeDialog();
		var container = containerId == 0 ? null : activity.FindViewById(containerId) as ViewGroup;
		f.View = f.OnCreateView(LayoutInflater.FromContext(activity), container, null);
		if (f.View != null) container?.AddView(f.View);
		f.OnActivityCreated(null);
		if (activity.started) Start(f);
		if (activity.resumed) Resume(f);
	}
	internal void Detach(Fragment f)
	{
		if (!added.Any(x => x.f == f)) return;
		Pause(f); Stop(f);
		if (f.View?.Parent is ViewGroup p) p.RemoveView(f.View);
		f.View = null;
		added.RemoveAll(x => x.f == f);
		f.OnDestroy();
		f.FragmentManager = null;
		// Android commits later, so code after a Commit still finds the old fragment attached.
		Device.Current.Post(() => { if (f.FragmentManager == null) f.Activity = null; });
	}
	static void Start(Fragment f) { if (!f.started) { f.started = true; f.OnStart(); } }
	static void Resume(Fragment f) { if (!f.resumed) { f.resumed = true; f.OnResume(); } }
	static void Pause(Fragment f) { if (f.resumed) { f.resumed = false; f.OnPause(); } }
	static void Stop(Fragment f) { if (f.started) { f.started = false; f.OnStop(); } }
	List<Fragment> All => added.Select(x => x.f).ToList();
	internal void DispatchStart() => All.ForEach(Start);
	internal void DispatchResume() => All.ForEach(Resume);
	internal void DispatchPause() => All.ForEach(Pause);
	internal void DispatchStop() => All.ForEach(Stop);
	internal void DispatchDestroy() => All.ForEach(Detach);
}

// Operations run at once on Commit.
public class FragmentTransaction(FragmentManager fm) : Java.Lang.Object
{
	readonly List<Action> ops = new();
	FragmentTransaction Op(Action op) { ops.Add(op); return this; }
	public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
	/// <summary>
	/// The tag is ignored here, in this overload and in both Add overloads below, while Android
	/// keeps it so FindFragmentByTag can return the fragment.
	/// </summary>
	public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op(() =>
	{
		foreach (var old in fm.added.Where(x => x.container == containerViewId).Select(x => x.f).ToList()) fm.Detach(old);
		fm.Attach(fragment, containerViewId);
	});
	public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op(() => fm.Attach(fragment, containerViewId));
	public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);
	/// <summary>
	/// Every queued operation runs inside Commit and the result is always 0, while Android
	/// schedules the transaction on the main thread and returns a back-stack id or a negative
	/// number.
	/// </summary>
	public int Commit() { foreach (var op in ops) op(); ops.Clear(); return 0; }
	public int CommitAllowingStateLoss() => Commit();
}

public class DialogFragment : Fragment
{
	public Dialog Dialog { get; private set; }
	public bool Cancelable { get; set; } = true;
	public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new(Activity);
	internal void MakeDialog() { Dialog = OnCreateDialog(null); Dialog.owner = this; }
	public void Show(FragmentManager manager, string tag)
	{
		manager.BeginTransaction().Add(this, tag).Commit();
		if (View != null) Dialog.content = View;
		Device.Current.ShowDialog(this);
	}
	public virtual void Dismiss()
	{
		Device.Current.DismissDialog(this);
		FragmentManager?.Detach(this);
	}
}

public class FragmentActivity : Activity
{
	FragmentManager fm;
	public FragmentManager SupportFragmentManager => fm ??= new(this);
	internal override FragmentManager Fragments => fm;
}

public static class ActivityCompat
{
	// Grants what is asked and answers OnRequestPermissionsResult on the UI thread, as if the user allowed it.
	public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
	{
		var d = Device.Current;
		lock (d.granted) d.granted.UnionWith(permissions);
		d.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray()));
	}
}

// Notifications built as Android's compat builder does; Extras keep title and texts.
public static class NotificationCompat
{
	public abstract class Style : Java.Lang.Object { internal string bigText; }
	public class BigTextStyle : Style { public BigTextStyle BigText(string cs) { bigText = cs; return this; } }
	public class Builder : Java.Lang.Object
	{
		readonly Notification n = new();
		Style style;
		public Builder(Context context) { }
		/// <summary>
		/// The icon is ignored here, as is the ticker text below, while Android stores both on the
		/// notification.
		/// </summary>
		public Builder SetSmallIcon(int icon) => this;
		public Builder SetContentTitle(string title) { n.Extras.PutString("android.title", title); return this; }
		public Builder SetContentText(string text) { n.Extras.PutString("android.text", text); return this; }
		public Builder SetTicker(string tickerText) => this;
		public Builder SetStyle(Style s) { style = s; return this; }
		public Builder SetAutoCancel(bool autoCancel) { n.autoCancel = autoCancel; return this; }
		public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
		public Notification Build() { if (style?.bigText != null) n.Extras.PutString("android.bigText", style.bigText); return n; }
	}
}
