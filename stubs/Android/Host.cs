// The host side of the Android stand-in: the device with its UI thread (main looper), activity stack and services.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using DialogFragment = Android.Support.V4.App.DialogFragment;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Xamarin.Bindings")]

namespace AndroidStandIn;

// The main looper: one thread running posted work; knows when the app is idle.
sealed class Looper : SynchronizationContext
{
	readonly BlockingCollection<Action> queue = new();
	readonly Thread thread;
	int ops, pending; // pending counts posted work until it has run
	public Looper() { thread = new Thread(Loop) { IsBackground = true, Name = "main" }; thread.Start(); }
	public bool OnThread => Thread.CurrentThread == thread;
	void Loop()
	{
		SetSynchronizationContext(this);
		foreach (var a in queue.GetConsumingEnumerable())
		{
			try { a(); }
			catch (Exception e) { Device.Report(e); }
			finally { Interlocked.Decrement(ref pending); }
		}
	}
	public void Enqueue(Action a)
	{
		Interlocked.Increment(ref pending);
		try { queue.Add(a); } catch (InvalidOperationException) { Interlocked.Decrement(ref pending); }
	}
	public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
	public override void Send(SendOrPostCallback d, object state)
	{
		if (OnThread) { d(state); return; }
		using var done = new ManualResetEventSlim();
		Exception err = null;
		Enqueue(() => { try { d(state); } catch (Exception e) { err = e; } finally { done.Set(); } });
		done.Wait();
		if (err != null) throw err;
	}
	public override void OperationStarted() => Interlocked.Increment(ref ops);
	public override void OperationCompleted() => Interlocked.Decrement(ref ops);
	public override SynchronizationContext CreateCopy() => this;
	bool Idle => Volatile.Read(ref pending) == 0 && Volatile.Read(ref ops) <= 0 && Volatile.Read(ref Device.workers) == 0;
	public bool WaitIdle(int timeoutMs)
	{
		var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
		for (int calm = 0; DateTime.UtcNow < end; Thread.Sleep(5))
			if ((calm = Idle ? calm + 1 : 0) >= 3) return true;
		return false;
	}
	public void Stop() => queue.CompleteAdding();
}

// Shared preferences kept as dataDir/shared_prefs/NAME.json.
sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
{
	readonly string file;
	readonly Dictionary<string, JsonElement> map = new();
	public SharedPreferences(string file)
	{
		this.file = file;
		if (File.Exists(file))
			foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject()) map[p.Name] = p.Value.Clone();
	}
	T Get<T>(string key, T def, Func<JsonElement, T> f) { lock (map) return map.TryGetValue(key, out var v) ? f(v) : def; }
	public string GetString(string key, string defValue) => Get(key, defValue, v => v.ValueKind == JsonValueKind.Null ? null : v.GetString());
	/// <summary>
	/// A stored value of another kind throws from JsonElement here; Android throws
	/// ClassCastException.
	/// </summary>
	public int GetInt(string key, int defValue) => Get(key, defValue, v => v.GetInt32());
	public bool GetBoolean(string key, bool defValue) => Get(key, defValue, v => v.GetBoolean());
	public ISharedPreferencesEditor Edit() => new Editor(this);

	sealed class Editor(SharedPreferences p) : Java.Lang.Object, ISharedPreferencesEditor
	{
		readonly List<Action<Dictionary<string, JsonElement>>> ops = new();
		ISharedPreferencesEditor Put(string key, object value) { var e = JsonSerializer.SerializeToElement(value); ops.Add(m => m[key] = e); return this; }
		public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
		public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
		public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
		public ISharedPreferencesEditor Remove(string key) { ops.Add(m => m.Remove(key)); return this; }
		public bool Commit()
		{
			lock (p.map)
			{
				foreach (var op in ops) op(p.map);
				ops.Clear();
				Directory.CreateDirectory(Path.GetDirectoryName(p.file));
				File.WriteAllText(p.file, JsonSerializer.Serialize(p.map));
			}
			return true;
		}
		/// <summary>
		/// This stub writes to disk before returning; Android's apply changes memory at once and
		/// writes in the background.
		/// </summary>
		public void Apply() => Commit();
	}
}

// The device the app runs on (../shared/DESIGN.md, "The Android host stand-in").
public sealed partial class Device : IDisposable
{
	public static Device Current { get; private set; }
	internal static int workers;
	readonly Looper looper = new();
	readonly List<Activity> stack = new();
	readonly List<object> dialogs = new();
	internal readonly HashSet<string> granted = new();
	readonly List<(BroadcastReceiver r, IntentFilter f)> receivers = new();
	readonly Dictionary<Type, Service> services = new();
	readonly Dictionary<string, SharedPreferences> prefs = new();
	internal readonly Dictionary<(int, string, string, string, Type), PendingIntent> pendingIntents = new();
	(Activity a, int code)? pendingPick;
	internal Assembly App;
	internal string DataDir, PackageName = "app";
	internal int VersionCode;
	internal Application Application;
	internal Resources.Table Res;
	internal List<string> Opened { get; } = new();
	bool launched;

	public Activity CurrentActivity { get { lock (stack) return stack.Count == 0 ? null : stack[^1]; } }
	public bool Finished { get { lock (stack) return launched && stack.Count == 0; } }
	public object ShowingDialog => ShowingDialogs.LastOrDefault();
	// Shown dialogs of the top activity (or of none), oldest first.
	List<object> ShowingDialogs { get { var top = CurrentActivity; lock (dialogs) return dialogs.Where(d => DialogOwner(d) is var o && (o == null || o == top)).ToList(); } }
	public List<Notification> Notifications { get; } = new();
	public List<string> Sounds { get; } = new();
	public List<Android.Media.MediaPlayer> Players { get; } = new();
	public List<string> Interstitials { get; } = new();
	public double[] Location { get; set; }
	// An exception the app let escape (Android would end the app): printed to stderr.
	internal static void Report(Exception e) => Console.Error.WriteLine("!! uncaught: " + e);

	public static Device Launch(Assembly app, string dataDir, Bundle extras = null)
	{
		Current?.Dispose();
		var d = Current = new Device { App = app, DataDir = Path.GetFullPath(dataDir), Res = new Resources.Table(app) };
		Directory.CreateDirectory(d.DataDir);
		Environment.SetEnvironmentVariable("HOME", d.DataDir);
		using (var s = app.GetManifestResourceStream("Properties/AndroidManifest.xml"))
			if (s != null)
			{
				var root = XDocument.Load(s).Root;
				d.PackageName = (string)root.Attribute("package") ?? d.PackageName;
				int.TryParse((string)root.Attribute(XName.Get("versionCode", "http://schemas.android.com/apk/res/android")), out d.VersionCode);
			}
		var appType = app.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
		var main = app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
			?? throw new InvalidOperationException("no [Activity(MainLauncher = true)] in " + app.GetName().Name);
		d.Run(() =>
		{
			d.Application = appType != null ? (Application)Create(appType) : new Application();
			d.Application.OnCreate();
			var intent = new Intent(d.Application, main);
			if (extras != null) intent.PutExtras(extras);
			d.StartActivity(d.Application, intent, null);
		});
		d.launched = true;
		return d;
	}

	// Creates an app object: constructor (IntPtr, JniHandleOwnership) or parameterless.
	internal static object Create(Type t)
	{
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		return t.GetConstructor(all, null, Type.EmptyTypes, null)?.Invoke(null)
			?? Activator.CreateInstance(t, all, null, new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }, null);
	}

	public bool WaitIdle(int timeoutMs = 15000) => looper.WaitIdle(timeoutMs);
	internal bool OnUiThread => looper.OnThread;
	internal void Post(Action a) => looper.Enqueue(a);
	public void Run(Action a) { looper.Send(_ => a(), null); if (!OnUiThread) WaitIdle(); }
	public T Run<T>(Func<T> f) { T r = default; Run(() => { r = f(); }); return r; }

	// Runs work on a worker thread the idle check waits for (IntentService, GCM delivery).
	void Worker(Action a)
	{
		Interlocked.Increment(ref workers);
		new Thread(() => { try { a(); } catch (Exception e) { Report(e); } finally { Interlocked.Decrement(ref workers); } }) { IsBackground = true }.Start();
	}

	internal void StartActivity(Context from, Intent intent, int? requestCode)
	{
		var caller = from as Activity;
		if (intent.ComponentType == null)
		{
			// Implicit intents: a picker waits for the console's `pick FILE`; others (browser, share) just open nothing here.
			bool pick = requestCode != null && caller != null && (intent.chooserTarget ?? intent).Action == Intent.ActionGetContent;
			if (pick) pendingPick = (caller, requestCode.Value);
			lock (Opened) Opened.Add(pick ? "a file picker (answer with: pick FILE)" : intent.ToString());
			return;
		}
		Post(() =>
		{
			var act = (Activity)Create(intent.ComponentType);
			act.Intent = intent; act.caller = caller; act.requestCodeForCaller = requestCode;
			var prev = CurrentActivity;
			prev?.DoPause();
			lock (stack) stack.Add(act);
			act.DoCreate();
			act.DoStart();
			act.DoResume();
			prev?.DoStop();
		});
	}

	internal void FinishActivity(Activity act)
	{
		if (act.IsFinishing) return;
		act.IsFinishing = true;
		Post(() =>
		{
			bool wasTop = CurrentActivity == act;
			act.DoPause();
			lock (stack) stack.Remove(act);
			lock (dialogs) dialogs.RemoveAll(d => DialogOwner(d) == act);
			var below = CurrentActivity;
			if (wasTop && below != null)
			{
				if (act.requestCodeForCaller != null && act.caller == below)
					below.DoActivityResult(act.requestCodeForCaller.Value, Result.Canceled, null);
				below.DoStart();
				below.DoResume();
			}
			act.DoStop();
			act.DoDestroy();
		});
	}

	internal ComponentName StartService(Intent intent)
	{
		var t = intent.ComponentType;
		if (t == null) return null;
		Post(() =>
		{
			if (!services.TryGetValue(t, out var s))
			{
				services[t] = s = (Service)Create(t);
				s.OnCreate();
			}
			// Each intent gets its own new thread here, so several can run at once, and the
			// service is never destroyed; Android's IntentService handles intents one at a time on
			// one worker thread and stops itself when the queue empties.
			if (s is IntentService isv) Worker(() => isv.DoHandleIntent(intent));
		});
		return new ComponentName(null, t);
	}

	// Delivers to registered receivers on the UI thread (LocalBroadcastManager).
	internal bool SendBroadcast(Intent intent)
	{
		List<(BroadcastReceiver r, IntentFilter f)> rs;
		lock (receivers) rs = receivers.Where(x => x.f.HasAction(intent.Action)).ToList();
		foreach (var x in rs) Post(() => x.r.OnReceive(Application, intent));
		return rs.Count > 0;
	}
	internal void Register(BroadcastReceiver r, IntentFilter f) { lock (receivers) receivers.Add((r, f)); }
	internal void Unregister(BroadcastReceiver r) { lock (receivers) receivers.RemoveAll(x => x.r == r); }

	internal void ShowDialog(object d) { lock (dialogs) { dialogs.Remove(d); dialogs.Add(d); } }
	internal void DismissDialog(object d) { lock (dialogs) dialogs.Remove(d); }
	static Activity DialogOwner(object d) => d is DialogFragment f ? f.Activity : (d as Dialog)?.Context as Activity;

	internal ISharedPreferences Preferences(string name)
	{
		lock (prefs) return prefs.TryGetValue(name, out var p) ? p : prefs[name] = new SharedPreferences(Path.Combine(DataDir, "shared_prefs", name + ".json"));
	}

	internal Java.Lang.Object SystemService(string name) => name switch
	{
		Context.NotificationService => new NotificationManager(),
		Context.LocationService => new Android.Locations.LocationManager(),
		Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
		Context.TelephonyService => new Android.Telephony.TelephonyManager(),
		_ => null,
	};

	internal void Notify(int id, Notification n)
	{
		n.id = id;
		lock (Notifications)
		{
			int i = Notifications.FindIndex(x => x.id == id);
			if (i >= 0) Notifications[i] = n; else Notifications.Add(n);
		}
	}

	public void Dispose()
	{
		looper.Stop();
		if (Current == this) Current = null;
	}
}
