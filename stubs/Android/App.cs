// Stands in for Android.App (activities, application, services, manifest attributes, dialogs, notifications, pending intents) as the app calls it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidStandIn;

namespace Android.App;

public enum Result { Canceled = 0, Ok = -1 }

// An activity; the Device drives its lifecycle through the internal Do* calls.
public class Activity : ContextWrapper
{
	public virtual Intent Intent { get; set; }
	public bool IsFinishing { get; internal set; }
	internal bool resumed, started;
	internal int? requestCodeForCaller;   // set when started by StartActivityForResult
	internal Activity caller;

	protected virtual void OnCreate(Bundle savedInstanceState) { }
	protected virtual void OnStart() { }
	protected virtual void OnResume() { }
	protected virtual void OnPause() { }
	protected virtual void OnStop() { }
	protected virtual void OnDestroy() { }
	protected virtual void OnSaveInstanceState(Bundle outState) { }
	protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
	public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
	public virtual void OnBackPressed() => Finish();
	public virtual bool OnTouchEvent(MotionEvent e) => false;
	public virtual void OnLowMemory() { }

	public virtual void Finish() => Device.Current.FinishActivity(this);
	public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.Current.StartActivity(this, intent, requestCode);
	// Posts go to the device that made this activity: dropped once it is disposed, as the process is gone.
	readonly Device device = Device.Current;
	public void RunOnUiThread(Action action) { if (device.OnUiThread) action(); else device.Post(action); }

	internal View content;
	public void SetContentView(int layoutResID) => content = LayoutInflater.Inflate(layoutResID, null);
	public void SetContentView(View view) => content = view;
	public View FindViewById(int id) => content?.FindViewById(id);
	public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
	public LayoutInflater LayoutInflater => LayoutInflater.FromContext(this);
	public Window Window { get; } = new();
	public PackageManager PackageManager => new();
	internal View focus;
	public View CurrentFocus => focus != null && content != null && content.FindViewById(focus.Id) == focus ? focus : null;
	internal virtual Support.V4.App.FragmentManager Fragments => null;
	internal virtual View ActionBarView => null;

	/// <summary>
	/// DoCreate always passes a null bundle, so OnCreate gets no state saved by OnSaveInstanceState
	/// here; Android hands the saved bundle back when it re-creates an activity.
	/// </summary>
	internal void DoCreate() => OnCreate(null);
	internal void DoStart() { if (!started) { started = true; OnStart(); Fragments?.DispatchStart(); } }
	internal void DoResume() { if (!resumed) { resumed = true; OnResume(); Fragments?.DispatchResume(); } }
	internal void DoPause() { if (resumed) { resumed = false; Fragments?.DispatchPause(); OnPause(); } }
	internal void DoStop() { if (started) { started = false; Fragments?.DispatchStop(); OnStop(); } }
	internal void DoDestroy() { Fragments?.DispatchDestroy(); OnDestroy(); }
	internal void DoActivityResult(int requestCode, Result result, Intent data) => OnActivityResult(requestCode, result, data);
}

public class Application : ContextWrapper
{
	public Application() { }
	public Application(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
	public virtual void OnCreate() { }
}

public abstract class Service : ContextWrapper
{
	public virtual void OnCreate() { }
}

// A service whose OnHandleIntent runs on a worker thread (the Device starts it).
public abstract class IntentService : Service
{
	protected abstract void OnHandleIntent(Intent intent);
	internal void DoHandleIntent(Intent intent) => OnHandleIntent(intent);
}

public sealed class ActivityAttribute : Attribute
{
	public bool MainLauncher { get; set; }
	public ScreenOrientation ScreenOrientation { get; set; }
	public string Icon { get; set; }
	public bool NoHistory { get; set; }
}

public sealed class ApplicationAttribute : Attribute
{
	public bool Debuggable { get; set; }
	public string Icon { get; set; }
}

public sealed class ServiceAttribute : Attribute { }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class IntentFilterAttribute : Attribute
{
	/// <summary>
	/// The actions are dropped here; in Xamarin they go into the intent filter of the generated
	/// manifest.
	/// </summary>
	public IntentFilterAttribute(string[] actions) { }
	public string[] Categories { get; set; }
	public string DataScheme { get; set; }
	public string DataHost { get; set; }
}

public sealed class BroadcastReceiverAttribute : Attribute { }

// A dialog; shown ones are the Device's showing dialog. An alert's parts are kept for the console.
public class Dialog(Context context) : Java.Lang.Object
{
	internal string title, message;
	internal readonly List<(string Text, int Which, Delegate Handler)> buttons = new();
	internal string[] items; internal Delegate itemsHandler;
	internal View content;
	internal Support.V4.App.DialogFragment owner;
	internal bool cancelable = true;

	public Context Context => context;
	public Window Window { get; } = new();
	public void Show() { if (owner == null) Device.Current.ShowDialog(this); }
	public void Dismiss() { if (owner != null) owner.Dismiss(); else Device.Current.DismissDialog(this); }

	// Presses a button (by its text) or an item; the dialog then closes, as Android's do.
	internal bool Press(string text)
	{
		bool eq(string s) => string.Equals(s, text, StringComparison.OrdinalIgnoreCase);
		foreach (var b in buttons) if (eq(b.Text)) return Click(b.Handler, b.Which);
		for (int i = 0; i < (items?.Length ?? 0); i++) if (eq(items[i]) || text == i.ToString()) return Click(itemsHandler, i);
		return false;
	}
	bool Click(Delegate h, int which) { h?.DynamicInvoke(this, new DialogClickEventArgs(which)); Dismiss(); return true; }
	internal void AddButton(string text, Delegate h, int which) { buttons.RemoveAll(b => b.Which == which); buttons.Add((text, which, h)); }
}

public class AlertDialog : Dialog
{
	internal AlertDialog(Context context) : base(context) { }

	public class Builder : Java.Lang.Object
	{
		readonly AlertDialog d;
		public Builder(Context context) { d = new AlertDialog(context); }
		public Builder SetTitle(string title) { d.title = title; return this; }
		public Builder SetTitle(int titleId) => SetTitle(d.Context.GetString(titleId));
		public Builder SetMessage(string message) { d.message = message; return this; }
		public Builder SetView(View view) { d.content = view; return this; }
		public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { d.AddButton(text, handler, -1); return this; }
		public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { d.AddButton(text, handler, -2); return this; }
		public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { d.items = items; d.itemsHandler = handler; return this; }
		/// <summary>
		/// Create and Show hand back the one dialog the builder holds, so later setter calls change
		/// that same dialog; Android's builder makes a new dialog on each call.
		/// </summary>
		public AlertDialog Create() => d;
		public AlertDialog Show() { d.Show(); return d; }
	}
}

public class ProgressDialog : AlertDialog
{
	ProgressDialog(Context context) : base(context) { }
	/// <summary>
	/// indeterminate is ignored here, where Android's ProgressDialog.Show applies it. As with
	/// Android's version of this overload, the dialog is not cancelable, so back leaves it up.
	/// </summary>
	public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
	{
		var d = new ProgressDialog(context) { title = title, message = message, cancelable = false };
		d.Show();
		return d;
	}
}

// A notification; Extras hold android.title / android.text / android.bigText as Android keeps them.
public class Notification : Java.Lang.Object
{
	public Bundle Extras { get; } = new();
	public PendingIntent ContentIntent { get; set; }
	public int Color { get; set; }
	internal bool autoCancel; internal int id;
	public override string ToString() => Extras.GetString("android.title") + ": " + (Extras.GetString("android.bigText") ?? Extras.GetString("android.text"));
}

[Flags] public enum PendingIntentFlags { CancelCurrent = 0x10000000 }

// As on Android, one is kept per request code and intent (extras aside); CancelCurrent cancels the one before, whose Send then does nothing.
public sealed class PendingIntent(Intent intent) : Java.Lang.Object
{
	bool canceled;
	/// <summary>
	/// flags is ignored: every call cancels the PendingIntent kept under the same key, which
	/// Android does only for CancelCurrent; without that flag Android hands back the existing one.
	/// The key also leaves out the intent's categories, which Android compares.
	/// </summary>
	public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
	{
		var kept = Device.Current.pendingIntents;
		var key = (requestCode, intent.Action, intent.Data?.ToString(), intent.Type, intent.ComponentType);
		lock (kept)
		{
			if (kept.TryGetValue(key, out var old)) old.canceled = true;
			return kept[key] = new(new Intent(intent));
		}
	}
	public void Send() { if (!canceled) Device.Current.StartActivity(Device.Current.Application, intent, null); }
}

public class NotificationManager : Java.Lang.Object
{
	internal NotificationManager() { }
	public static NotificationManager FromContext(Context context) => new();
	public void Notify(int id, Notification notification) => Device.Current.Notify(id, notification);
	public void CancelAll() { var n = Device.Current.Notifications; lock (n) n.Clear(); }
}
