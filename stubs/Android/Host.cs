// The host side of the Android stand-in: the device with its UI thread (main looper), activity stack and services.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Xamarin.Bindings")]

namespace AndroidStandIn
{
    /// <summary>The main looper: one thread running posted work; knows when the app is idle.</summary>
    sealed class Looper : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int ops, busy, pending;
        public Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }
        public bool OnThread => Thread.CurrentThread == thread;
        void Loop()
        {
            SetSynchronizationContext(this);
            try
            {
                foreach (var a in queue.GetConsumingEnumerable())
                {
                    Volatile.Write(ref busy, 1);
                    try { a(); }
                    catch (Exception e) { Device.Report(e); }
                    finally { Interlocked.Decrement(ref pending); Volatile.Write(ref busy, 0); }
                }
            }
            catch (ObjectDisposedException) { }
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
        public bool Idle => Volatile.Read(ref pending) == 0 && Volatile.Read(ref busy) == 0 && Volatile.Read(ref ops) <= 0 && Volatile.Read(ref Device.workers) == 0;
        public bool WaitIdle(int timeoutMs)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            int calm = 0;
            while (DateTime.UtcNow < end)
            {
                calm = Idle ? calm + 1 : 0;
                if (calm >= 3) return true;
                Thread.Sleep(5);
            }
            return false;
        }
        public void Stop() => queue.CompleteAdding();
    }

    /// <summary>The device the app runs on (ANDROID.md "Host").</summary>
    public sealed partial class Device : IDisposable
    {
        static Device current;
        public static Device Current => current;
        internal static int workers;

        internal readonly Looper looper = new Looper();
        internal readonly List<Activity> stack = new List<Activity>();
        internal readonly List<object> dialogs = new List<object>();
        internal readonly HashSet<string> granted = new HashSet<string>();
        internal readonly List<(BroadcastReceiver r, IntentFilter f)> receivers = new List<(BroadcastReceiver, IntentFilter)>();
        internal readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        internal (Activity a, int code)? pendingPick;
        internal Assembly App { get; private set; }
        internal string DataDir { get; private set; }
        internal string PackageName { get; private set; } = "app";
        internal int VersionCode { get; private set; }
        internal Application Application { get; private set; }
        internal Resources.Table Res { get; private set; }

        public Activity CurrentActivity { get { lock (stack) return stack.Count == 0 ? null : stack[stack.Count - 1]; } }
        public bool Finished { get { lock (stack) return launched && stack.Count == 0; } }
        bool launched;
        public object ShowingDialog { get { var top = CurrentActivity; lock (dialogs) return dialogs.LastOrDefault(d => DialogOwner(d) is var o && (o == null || o == top)); } }
        public List<Notification> Notifications { get; } = new List<Notification>();
        public List<string> Sounds { get; } = new List<string>();
        public List<string> Interstitials { get; } = new List<string>();
        public double[] Location { get; set; }
        /// <summary>An exception the app let escape (Android would end the app): printed to stderr.</summary>
        internal static void Report(Exception e) => Console.Error.WriteLine("!! uncaught: " + e);

        public static Device Launch(Assembly app, string dataDir, Bundle extras = null)
        {
            current?.Dispose();
            var d = new Device { App = app, DataDir = Path.GetFullPath(dataDir) };
            current = d;
            Directory.CreateDirectory(d.DataDir);
            Environment.SetEnvironmentVariable("HOME", d.DataDir);
            d.Res = new Resources.Table(app);
            d.ReadManifest();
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

        void ReadManifest()
        {
            using var s = App.GetManifestResourceStream("Properties/AndroidManifest.xml");
            if (s == null) return;
            var root = XDocument.Load(s).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            PackageName = (string)root.Attribute("package") ?? PackageName;
            VersionCode = int.TryParse((string)root.Attribute(android + "versionCode"), out var v) ? v : 0;
        }

        /// <summary>Creates an app object: constructor (IntPtr, JniHandleOwnership) or parameterless.</summary>
        internal static object Create(Type t)
        {
            var c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (c != null) return c.Invoke(null);
            return Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }, null);
        }

        public bool WaitIdle(int timeoutMs = 15000) => looper.WaitIdle(timeoutMs);
        internal bool OnUiThread => looper.OnThread;
        internal void Post(Action a) => looper.Enqueue(a);

        public void Run(Action a) { looper.Send(_ => a(), null); if (!OnUiThread) WaitIdle(); }
        public T Run<T>(Func<T> f) { T r = default; looper.Send(_ => r = f(), null); if (!OnUiThread) WaitIdle(); return r; }

        /// <summary>Runs work on a worker thread the idle check waits for (IntentService, GCM delivery).</summary>
        internal void Worker(Action a)
        {
            Interlocked.Increment(ref workers);
            new Thread(() => { try { a(); } catch (Exception e) { Report(e); } finally { Interlocked.Decrement(ref workers); } }) { IsBackground = true }.Start();
        }

        internal Activity Top { get { lock (stack) return stack.Count == 0 ? null : stack[^1]; } }

        internal void StartActivity(Context from, Intent intent, int? requestCode)
        {
            var caller = from as Activity;
            if (intent.ComponentType == null)
            {
                // Implicit intents: a picker waits for the console's `pick FILE`; others (browser, share) just open nothing here.
                var target = intent.chooserTarget ?? intent;
                bool pick = requestCode != null && caller != null && target.Action == Intent.ActionGetContent;
                if (pick) pendingPick = (caller, requestCode.Value);
                lock (Opened) Opened.Add(pick ? "a file picker (answer with: pick FILE)" : intent.ToString());
                return;
            }
            Post(() =>
            {
                var act = (Activity)Create(intent.ComponentType);
                act.Intent = intent; act.caller = caller; act.requestCodeForCaller = requestCode;
                var prev = Top;
                prev?.DoPause();
                lock (stack) stack.Add(act);
                act.DoCreate(null);
                act.DoStart();
                act.DoResume();
                prev?.DoStop();
            });
        }
        internal List<string> Opened { get; } = new List<string>();

        internal void FinishActivity(Activity act)
        {
            if (act.IsFinishing) return;
            act.IsFinishing = true;
            Post(() =>
            {
                bool wasTop = Top == act;
                act.DoPause();
                lock (stack) stack.Remove(act);
                lock (dialogs) dialogs.RemoveAll(d => DialogOwner(d) == act);
                var below = Top;
                if (wasTop && below != null)
                {
                    if (act.requestCodeForCaller != null && act.caller == below)
                        below.DoActivityResult(act.requestCodeForCaller.Value, act.resultCode, act.resultData);
                    below.DoRestart();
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
                if (s is IntentService isv) Worker(() => isv.DoHandleIntent(intent));
            });
            return new ComponentName(null, t);
        }

        /// <summary>Delivers to registered receivers on the UI thread (LocalBroadcastManager and Context.SendBroadcast).</summary>
        internal bool SendBroadcast(Intent intent, bool local)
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
        static partial void DialogOwnerOf(object d, ref Activity owner);
        internal static Activity DialogOwner(object d) { Activity a = null; DialogOwnerOf(d, ref a); return a; }

        public void Dispose()
        {
            looper.Stop();
            if (current == this) current = null;
        }
    }
}
