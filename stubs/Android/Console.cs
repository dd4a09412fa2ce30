// The host's console: one command a line against the running app, and the printed screen (ANDROID.md "Console").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace AndroidStandIn
{
    public sealed partial class Device
    {
        readonly HashSet<object> printed = new HashSet<object>();
        int openedPrinted;

        /// <summary>Runs one console command once the app is idle, waits until idle again and returns the screen.</summary>
        public string Execute(string commandLine)
        {
            var words = Split(commandLine ?? "");
            if (words.Count == 0) return Screen();
            string err = null;
            WaitIdle();
            try
            {
                var cmd = words[0].ToLowerInvariant();
                var rest = After(commandLine, cmd == "type" ? 2 : 1);
                looper.Send(_ => err = Command(cmd, words.Skip(1).ToList(), rest == "" && cmd != "type" ? null : rest), null);
            }
            catch (Exception e) { err = e.GetType().Name + ": " + e.Message; Report(e); }
            WaitIdle();
            return (err != null ? "?? " + err + "\n" : "") + Screen();
        }

        string Command(string cmd, List<string> a, string rest)
        {
            string need(int n, string usage) => a.Count < n ? usage : null;
            switch (cmd)
            {
                case "tap":
                    {
                        if (need(1, "") != null) return "usage: tap ID";
                        var v = FindView(a[0]);
                        if (v == null) return "no visible view " + a[0];
                        return v.PerformClick() ? null : a[0] + " does nothing when tapped";
                    }
                case "type":
                    {
                        if (need(1, "") != null) return "usage: type ID TEXT";
                        if (FindView(a[0]) is not TextView tv) return "no visible text field " + a[0];
                        tv.Text = rest ?? "";
                        return null;
                    }
                case "item":
                    {
                        if (need(2, "") != null || !int.TryParse(a[1], out int n)) return "usage: item ID N [VIEW]";
                        if (FindView(a[0]) is not AdapterView list) return "no visible list " + a[0];
                        var ad = list.RawAdapter;
                        if (ad == null || n < 0 || n >= ad.Count) return "no row " + n + " in " + a[0];
                        var row = ad.GetView(n, null, list); // `item ID N VIEW` taps a view inside the row
                        if (a.Count > 2) return Walk(row, true).FirstOrDefault(x => Name(x) == a[2]) is View v ? (v.PerformClick() ? null : a[2] + " does nothing when tapped") : "no visible view " + a[2] + " in row " + n;
                        return list.PerformItemClick(row, n, ad.GetItemId(n)) ? null : a[0] + " does nothing when a row is tapped";
                    }
                case "seek":
                    {
                        if (need(2, "") != null || !int.TryParse(a[1], out int n)) return "usage: seek ID N";
                        if (FindView(a[0]) is not SeekBar sb) return "no visible seek bar " + a[0];
                        sb.Seek(n);
                        return null;
                    }
                case "back":
                    {
                        var d = ShowingDialog;
                        if (d is DialogFragment df) { if (df.Cancelable) df.Dismiss(); return null; }
                        if (d is Dialog dlg) { if (dlg.cancelable) dlg.Dismiss(); return null; }
                        var top = Top;
                        if (top == null) return "no activity";
                        top.OnBackPressed();
                        return null;
                    }
                case "dialog":
                    {
                        if (rest == null) return "usage: dialog BUTTON";
                        var d = ShowingDialog;
                        if (d == null) return "no dialog";
                        var dlg = d as Dialog ?? (d as DialogFragment).Dialog;
                        if (dlg != null && dlg.Press(rest)) return null;
                        var root = d is DialogFragment f && f.View != null ? f.View : dlg?.content;
                        var v = root == null ? null : Walk(root, false).FirstOrDefault(x => Name(x) == rest || x is Button b && string.Equals(b.Text, rest, StringComparison.OrdinalIgnoreCase));
                        if (v == null) return "no button " + rest + " in the dialog";
                        return v.PerformClick() ? null : rest + " does nothing when tapped";
                    }
                case "push":
                    {
                        var data = new Bundle();
                        string key = null; // a word without '=' goes on with the value before it: text=Max: Hallo
                        foreach (var kv in a) { int i = kv.IndexOf('='); if (i > 0) data.PutString(key = kv.Substring(0, i), kv.Substring(i + 1)); else if (key != null) data.PutString(key, data.GetString(key) + " " + kv); }
                        return Push(data);
                    }
                case "notification":
                    {
                        if (need(1, "") != null || !int.TryParse(a[0], out int n)) return "usage: notification N";
                        lock (Notifications) if (n < 0 || n >= Notifications.Count) return "no notification " + n;
                        TapNotification(n);
                        return null;
                    }
                case "pick":
                    {
                        if (rest == null) return "usage: pick FILE";
                        if (pendingPick == null) return "nothing asks for a file";
                        var (act, code) = pendingPick.Value;
                        pendingPick = null;
                        var data = new Intent().SetData(Android.Net.Uri.FromFile(rest));
                        Post(() => act.DoActivityResult(code, Result.Ok, data));
                        return null;
                    }
                case "screen": return null;
                default: return "unknown command " + cmd + " (tap, type, item, seek, back, dialog, push, notification, pick, quit)";
            }
        }

        /// <summary>Delivers a GCM message: the app's GcmListenerService gets OnMessageReceived on a worker thread.</summary>
        string Push(Bundle data)
        {
            var t = App.GetTypes().FirstOrDefault(x => !x.IsAbstract && BaseNames(x).Contains("GcmListenerService"));
            if (t == null) return "the app has no GcmListenerService";
            var s = (Service)Create(t);
            s.OnCreate();
            var m = t.GetMethod("OnMessageReceived", new[] { typeof(string), typeof(Bundle) });
            Worker(() => m.Invoke(s, new object[] { "gcm", data }));
            return null;
        }
        static IEnumerable<string> BaseNames(Type t) { for (var b = t.BaseType; b != null; b = b.BaseType) yield return b.Name; }

        static List<string> Split(string line)
        {
            var r = new List<string>(); var sb = new StringBuilder(); bool q = false, any = false;
            foreach (char c in line)
            {
                if (c == '"') { q = !q; any = true; }
                else if (char.IsWhiteSpace(c) && !q) { if (any) r.Add(sb.ToString()); sb.Clear(); any = false; }
                else { sb.Append(c); any = true; }
            }
            if (any) r.Add(sb.ToString());
            return r;
        }
        /// <summary>The raw line after its first n words, outer quotes removed (TEXT of `type ID TEXT`, BUTTON of `dialog BUTTON`).</summary>
        static string After(string line, int n)
        {
            var s = line.Trim();
            for (int i = 0; i < n; i++)
            {
                int sp = s.IndexOfAny(new[] { ' ', '\t' });
                s = sp < 0 ? "" : s.Substring(sp + 1).TrimStart();
            }
            if (s.Length >= 2 && s[0] == '"' && s[^1] == '"') s = s.Substring(1, s.Length - 2);
            return s;
        }

        string Name(View v)
        {
            if (v.Id == -1 || v.Id == 0) return null;
            return Res.IdName(v.Id) ?? v.Id.ToString();
        }

        /// <summary>Where a command finds its view: the showing dialog (it keeps the touches from the activity), else the action bar and the activity.</summary>
        IEnumerable<View> Roots()
        {
            var d = ShowingDialog;
            if (d != null)
            {
                var f = d as DialogFragment;
                if (f?.View != null) yield return f.View;
                var c = (d as Dialog ?? f?.Dialog)?.content;
                if (c != null && c != f?.View) yield return c;
                yield break;
            }
            var top = Top;
            if (top?.ActionBarView != null) yield return top.ActionBarView;
            if (top?.content != null) yield return top.content;
        }
        View FindView(string id) => Roots().SelectMany(r => Walk(r, true)).FirstOrDefault(v => Name(v) == id);

        /// <summary>Visible views under root (closed drawers and hidden parents hide their children).</summary>
        static IEnumerable<View> Walk(View root, bool checkRoot)
        {
            if (root.Visibility != ViewStates.Visible) yield break;
            yield return root;
            if (root is AdapterView) yield break;
            var dl = root as DrawerLayout;
            foreach (var c in root.Children.ToList())
            {
                if (dl != null && dl.IsDrawer(c) && !dl.open.Contains(c)) continue;
                foreach (var v in Walk(c, false)) yield return v;
            }
        }

        /// <summary>The printed screen: title, visible views with ids, list rows, the showing dialog, new notifications and toasts.</summary>
        public string Screen()
        {
            string s = null;
            if (OnUiThread) return BuildScreen();
            looper.Send(_ => s = BuildScreen(), null);
            return s;
        }

        string BuildScreen()
        {
            var sb = new StringBuilder();
            var top = Top;
            if (top == null) sb.AppendLine("== (no activity: the app has finished) ==");
            else
            {
                var bar = top.ActionBarView;
                var barViews = bar == null ? new List<View>() : Walk(bar, true).ToList();
                var title = barViews.OfType<TextView>().FirstOrDefault(t => t is not EditText && t is not Button && t.Text != "");
                sb.AppendLine("== " + (title?.Text ?? top.GetType().Name) + " ==");
                var barLine = string.Join("   ", barViews.Where(v => v != title && Name(v) != null && v is not ViewGroup).Select(Line));
                if (barLine != "") sb.AppendLine(barLine);
                if (top.content != null) Render(sb, top.content, "");
            }
            foreach (var d in ShowingDialogs.Where(x => DialogOwner(x) is var o && (o == null || o == top)))
            {
                var f = d as DialogFragment;
                var dlg = d as Dialog ?? f?.Dialog;
                var head = new List<string>();
                if (!string.IsNullOrEmpty(dlg?.title)) head.Add(dlg.title);
                if (!string.IsNullOrEmpty(dlg?.message)) head.Add(dlg.message);
                var line = (d is ProgressDialog ? "-- progress: " : "-- dialog: ") + string.Join(": ", head);
                if (dlg != null)
                {
                    if (dlg.items != null) line += " " + string.Join(" | ", dlg.items.Select((x, i) => i + " \"" + x + "\""));
                    foreach (var b in dlg.buttons.OrderBy(b => -b.Which)) line += " [" + b.Text + "]";
                }
                sb.AppendLine(line.TrimEnd());
                foreach (var root in new[] { f?.View, dlg?.content }.Where(r => r != null).Distinct())
                    Render(sb, root, "   ");
            }
            lock (Notifications)
                for (int i = 0; i < Notifications.Count; i++)
                    if (printed.Add(Notifications[i])) sb.AppendLine("++ notification " + i + ": " + Notifications[i]);
            lock (Opened)
                for (; openedPrinted < Opened.Count; openedPrinted++) sb.AppendLine("~~ opens outside the app: " + Opened[openedPrinted]);
            return sb.ToString().TrimEnd('\n') + "\n";
        }

        string Line(View v) => "[" + Name(v) + "]" + (v.Show() is string t ? " " + t : "");

        /// <summary>One line per visible view with an id; a tappable group's line holds its views; a list shows its rows.</summary>
        void Render(StringBuilder sb, View v, string indent)
        {
            if (v.Visibility != ViewStates.Visible) return;
            var name = Name(v);
            if (v is AdapterView list)
            {
                if (name == null) return;
                var rows = list.Rows().Select((r, i) => i + " \"" + string.Join(" / ", Walk(r, true).OfType<TextView>().Select(t => t.Masked ? new string('*', t.Text.Length) : t.Text).Where(x => x != "")) + "\"").ToList();
                sb.AppendLine(indent + name + ": " + (rows.Count == 0 ? "(empty)" : string.Join(" | ", rows)));
                return;
            }
            bool plainGroup = v is ViewGroup && v.GetType().Assembly == typeof(View).Assembly;
            if (name != null && v is ViewGroup && v.HasOnClickListeners)
            {
                var inner = Walk(v, true).Skip(1).Where(x => Name(x) != null && !(x is ViewGroup && x.GetType().Assembly == typeof(View).Assembly)).Select(Line).ToList();
                sb.AppendLine(indent + Line(v) + (inner.Count > 0 ? ": " + string.Join(" ", inner) : ""));
                return;
            }
            if (name != null && !plainGroup) sb.AppendLine(indent + Line(v));
            var dl = v as DrawerLayout;
            foreach (var c in v.Children.ToList())
                if (dl == null || !dl.IsDrawer(c) || dl.open.Contains(c)) Render(sb, c, indent);
        }
    }
}
