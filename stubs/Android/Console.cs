// The host's console: one command a line against the running app, and the printed screen (../shared/DESIGN.md, "The Android host stand-in").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace AndroidStandIn;

public sealed partial class Device
{
	readonly HashSet<object> printed = new();
	int openedPrinted;

	// Runs one console command once the app is idle, waits until idle again and returns the screen.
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
		int n = 0;
		bool num(int i) => a.Count > i && int.TryParse(a[i], out n);
		static string tap(View v, string name) => v.PerformClick() ? null : name + " does nothing when tapped";
		var d = ShowingDialog;
		switch (cmd)
		{
			case "tap":
				if (a.Count < 1) return "usage: tap ID";
				return FindView(a[0]) is View tv ? tap(tv, a[0]) : "no visible view " + a[0];
			case "type":
				if (a.Count < 1) return "usage: type ID TEXT";
				if (FindView(a[0]) is not TextView text) return "no visible text field " + a[0];
				text.Text = rest ?? "";
				return null;
			case "item":
				if (!num(1)) return "usage: item ID N [VIEW]";
				if (FindView(a[0]) is not AdapterView list) return "no visible list " + a[0];
				var ad = list.RawAdapter;
				if (ad == null || n < 0 || n >= ad.Count) return "no row " + n + " in " + a[0];
				var row = ad.GetView(n, null, list); // `item ID N VIEW` taps a view inside the row
				if (a.Count > 2) return Walk(row).FirstOrDefault(x => Name(x) == a[2]) is View rv ? tap(rv, a[2]) : "no visible view " + a[2] + " in row " + n;
				return list.PerformItemClick(row, n, ad.GetItemId(n)) ? null : a[0] + " does nothing when a row is tapped";
			case "seek":
				if (!num(1)) return "usage: seek ID N";
				if (FindView(a[0]) is not SeekBar sb) return "no visible seek bar " + a[0];
				sb.Progress = n;
				return null;
			case "back":
				// Back over a cancelable dialog only dismisses it. Android cancels it instead,
				// which first runs its cancel handling (for a DialogFragment, OnCancel) and then
				// dismisses it.
				if (d is DialogFragment df) { if (df.Cancelable) df.Dismiss(); }
				else if (d is Dialog dd) { if (dd.cancelable) dd.Dismiss(); }
				else if (CurrentActivity is Activity top) top.OnBackPressed();
				else return "no activity";
				return null;
			case "dialog":
				if (rest == null) return "usage: dialog BUTTON";
				if (d == null) return "no dialog";
				var dlg = d as Dialog ?? (d as DialogFragment).Dialog;
				if (dlg != null && dlg.Press(rest)) return null;
				var root = d is DialogFragment f && f.View != null ? f.View : dlg?.content;
				var v = root == null ? null : Walk(root).FirstOrDefault(x => Name(x) == rest || x is Button b && string.Equals(b.Text, rest, StringComparison.OrdinalIgnoreCase));
				return v == null ? "no button " + rest + " in the dialog" : tap(v, rest);
			case "push":
				// The app's GcmListenerService gets OnMessageReceived on a worker thread.
				var data = new Bundle();
				string key = null; // a word without '=' goes on with the value before it: text=Max: Hallo
				foreach (var kv in a) { int i = kv.IndexOf('='); if (i > 0) data.PutString(key = kv.Substring(0, i), kv.Substring(i + 1)); else if (key != null) data.PutString(key, data.GetString(key) + " " + kv); }
				var t = App.GetTypes().FirstOrDefault(x => !x.IsAbstract && BaseNames(x).Contains("GcmListenerService"));
				if (t == null) return "the app has no GcmListenerService";
				var s = (Service)Create(t);
				s.OnCreate();
				var m = t.GetMethod("OnMessageReceived", new[] { typeof(string), typeof(Bundle) });
				Worker(() => m.Invoke(s, new object[] { "gcm", data }));
				return null;
			case "notification":
				if (!num(0)) return "usage: notification N";
				Notification note;
				lock (Notifications)
				{
					if (n < 0 || n >= Notifications.Count) return "no notification " + n;
					note = Notifications[n];
					if (note.autoCancel) Notifications.Remove(note); // tapping starts its PendingIntent; auto-cancel ones go away
				}
				Post(() => note.ContentIntent?.Send());
				return null;
			case "pick":
				if (rest == null) return "usage: pick FILE";
				if (pendingPick is not { } p) return "nothing asks for a file";
				pendingPick = null;
				var picked = new Intent { Data = Android.Net.Uri.FromFile(rest) };
				Post(() => p.a.DoActivityResult(p.code, Result.Ok, picked));
				return null;
			case "screen": return null;
			default: return "unknown command " + cmd + " (tap, type, item, seek, back, dialog, push, notification, pick, quit)";
		}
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
	// The raw line after its first n words, outer quotes removed (TEXT of `type ID TEXT`, BUTTON of `dialog BUTTON`).
	static string After(string line, int n)
	{
		var s = line.Trim();
		for (int i = 0; i < n; i++)
		{
			int sp = s.IndexOfAny(new[] { ' ', '\t' });
			s = sp < 0 ? "" : s.Substring(sp + 1).TrimStart();
		}
		return s.Length >= 2 && s[0] == '"' && s[^1] == '"' ? s[1..^1] : s;
	}

	string Name(View v) => v.Id == -1 || v.Id == 0 ? null : Res.IdName(v.Id) ?? v.Id.ToString();

	// Where a command finds its view: the showing dialog (it keeps the touches from the activity), else the action bar and the activity.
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
		var top = CurrentActivity;
		if (top?.ActionBarView != null) yield return top.ActionBarView;
		if (top?.content != null) yield return top.content;
	}
	View FindView(string id) => Roots().SelectMany(Walk).FirstOrDefault(v => Name(v) == id);

	// Children the console shows: a closed drawer hides its views.
	static List<View> Kids(View v) => v.Children.Where(c => v is not DrawerLayout dl || !dl.IsDrawer(c) || dl.open.Contains(c)).ToList();
	// Visible views under root (hidden parents hide their children).
	static IEnumerable<View> Walk(View root)
	{
		if (root.Visibility != ViewStates.Visible) yield break;
		yield return root;
		if (root is not AdapterView) foreach (var c in Kids(root)) foreach (var v in Walk(c)) yield return v;
	}

	// The printed screen: title, visible views with ids, list rows, the showing dialog, new notifications and toasts.
	public string Screen()
	{
		if (OnUiThread) return BuildScreen();
		string s = null;
		looper.Send(_ => s = BuildScreen(), null);
		return s;
	}

	string BuildScreen()
	{
		var sb = new StringBuilder();
		var top = CurrentActivity;
		if (top == null) sb.AppendLine("== (no activity: the app has finished) ==");
		else
		{
			var barViews = top.ActionBarView == null ? new List<View>() : Walk(top.ActionBarView).ToList();
			var title = barViews.OfType<TextView>().FirstOrDefault(t => t is not EditText && t is not Button && t.Text != "");
			sb.AppendLine("== " + (title?.Text ?? top.GetType().Name) + " ==");
			var barLine = string.Join("   ", barViews.Where(v => v != title && Name(v) != null && v is not ViewGroup)
				.Select(v => Line(v) + (v is ImageView { resource: not 0 } i ? " " + Res.Name(i.resource).name : "")));
			if (barLine != "") sb.AppendLine(barLine);
			if (top.content != null) Render(sb, top.content, "");
		}
		foreach (var d in ShowingDialogs)
		{
			var f = d as DialogFragment;
			var dlg = d as Dialog ?? f?.Dialog;
			var line = (d is ProgressDialog ? "-- progress: " : "-- dialog: ") + string.Join(": ", new[] { dlg?.title, dlg?.message }.Where(x => !string.IsNullOrEmpty(x)));
			if (dlg?.items != null) line += " " + string.Join(" | ", dlg.items.Select((x, i) => i + " \"" + x + "\""));
			if (dlg != null) foreach (var b in dlg.buttons.OrderBy(b => -b.Which)) line += " [" + b.Text + "]";
			sb.AppendLine(line.TrimEnd());
			foreach (var root in new[] { f?.View, dlg?.content }.Where(r => r != null).Distinct()) Render(sb, root, "   ");
		}
		lock (Notifications)
			for (int i = 0; i < Notifications.Count; i++)
				if (printed.Add(Notifications[i])) sb.AppendLine("++ notification " + i + ": " + Notifications[i]);
		lock (Opened)
			for (; openedPrinted < Opened.Count; openedPrinted++) sb.AppendLine("~~ opens outside the app: " + Opened[openedPrinted]);
		return sb.ToString().TrimEnd('\n') + "\n";
	}

	string Line(View v) => "[" + Name(v) + "]" + (v.Show() is string t ? " " + t : "");
	static bool Plain(View v) => v is ViewGroup && v.GetType().Assembly == typeof(View).Assembly;

	// One line per visible view with an id; a tappable group's line holds its views; a list shows its rows.
	void Render(StringBuilder sb, View v, string indent)
	{
		if (v.Visibility != ViewStates.Visible) return;
		var name = Name(v);
		if (v is AdapterView list)
		{
			if (name == null) return;
			var rows = list.Rows().Select((r, i) => i + " \"" + string.Join(" / ", Walk(r).OfType<TextView>().Select(t => t.ShownText).Where(x => x != "")) + "\"").ToList();
			sb.AppendLine(indent + name + ": " + (rows.Count == 0 ? "(empty)" : string.Join(" | ", rows)));
		}
		else if (name != null && v is ViewGroup && v.HasOnClickListeners)
		{
			var inner = Walk(v).Skip(1).Where(x => Name(x) != null && !Plain(x)).Select(Line).ToList();
			sb.AppendLine(indent + Line(v) + (inner.Count > 0 ? ": " + string.Join(" ", inner) : ""));
		}
		else
		{
			if (name != null && !Plain(v)) sb.AppendLine(indent + Line(v));
			foreach (var c in Kids(v)) Render(sb, c, indent);
		}
	}
}
