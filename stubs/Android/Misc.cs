// Stands in for the smaller namespaces the app calls: Content.PM, Manifest, Text, Util, InputMethods, Preferences, Media, Telephony, Webkit, Drawables, Java.IO, Org.Json, Support v4/v7 parts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using AndroidStandIn;

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE", AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION", ReadPhoneState = "android.permission.READ_PHONE_STATE";
		}
	}
}

namespace Android.Content.PM
{
	public enum Permission { Granted = 0, Denied = -1 }
	public enum ScreenOrientation { Portrait = 1 }
	[Flags] public enum PackageInfoFlags { }
	public class PackageManager : Java.Lang.Object
	{
		/// <summary>
		/// The package name and flags are ignored here; Android throws NameNotFoundException for a
		/// package that is not installed.
		/// </summary>
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new() { VersionCode = Device.Current.VersionCode };
	}
	public class PackageInfo : Java.Lang.Object { public int VersionCode { get; set; } }
}

namespace Android.Text
{
	[Flags] public enum InputTypes { ClassText = 1, TextVariationPassword = 0x80 }
}

namespace Android.Util
{
	public enum ComplexUnitType { Px = 0 }
	public interface IAttributeSet { }
	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 2f;
		public int DensityDpi { get; set; } = 320;
		public int WidthPixels { get; set; } = 720;
		public int HeightPixels { get; set; } = 1280;
	}
	// Writes nothing unless ANDROID_LOG is set (then to stderr).
	public static class Log
	{
		/// <summary>
		/// Always returns 0 here; Android returns the number of bytes written.
		/// </summary>
		public static int Debug(string tag, string msg)
		{
			if (Environment.GetEnvironmentVariable("ANDROID_LOG") != null) Console.Error.WriteLine("D/" + tag + ": " + msg);
			return 0;
		}
	}
}

namespace Android.Views.InputMethods
{
	public enum ImeAction { Send = 4 }
	[Flags] public enum ShowFlags { Implicit = 1 }
	[Flags] public enum HideSoftInputFlags { None = 0 }
	// The soft keyboard: nothing to show or hide here.
	public class InputMethodManager : Java.Lang.Object
	{
		public bool ShowSoftInput(View view, ShowFlags flags) => true;
		public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Device.Current.Preferences(Device.Current.PackageName + "_preferences");
	}
}

namespace Android.Media
{
	// Plays nothing: Start records the raw resource's name in Device.Sounds; a player stays in Device.Players until Release.
	public class MediaPlayer(string name) : Java.Lang.Object
	{
		readonly List<MediaPlayer> players = Device.Current.Players;
		public static MediaPlayer Create(Context context, int resid) => Device.Current.Res.Name(resid) is ("Raw", var n) ? new MediaPlayer(n).Held() : null;
		MediaPlayer Held() { lock (players) players.Add(this); return this; }
		public void Start() { lock (Device.Current.Sounds) Device.Current.Sounds.Add(name); }
		public void Stop() { }
		public void Release() { lock (players) players.Remove(this); }
	}
	public static class ThumbnailUtils
	{
		/// <summary>
		/// The result keeps none of the source's bytes, so Compress writes a blank PNG; Android
		/// scales and crops the source's pixels.
		/// </summary>
		public static Android.Graphics.Bitmap ExtractThumbnail(Android.Graphics.Bitmap source, int width, int height) => source == null ? null : new(width, height);
	}
}

namespace Android.Telephony
{
	/// <summary>
	/// Always null here, with none of the permission checks Android makes.
	/// </summary>
	public class TelephonyManager : Java.Lang.Object { public string DeviceId => null; }
}

namespace Android.Webkit
{
	// Loads file:///android_asset/X from the app's embedded assets; the console shows the page's title (else the url).
	public class WebView(Context context) : View(context)
	{
		string url, title;
		public void LoadUrl(string url)
		{
			this.url = url;
			const string asset = "file:///android_asset/";
			using var s = url.StartsWith(asset) ? Device.Current.App.GetManifestResourceStream("Assets/" + url[asset.Length..]) : null;
			var m = s == null ? null : Regex.Match(new StreamReader(s).ReadToEnd(), "(?si)<title>(.*?)</title>");
			title = m?.Success == true ? Regex.Replace(System.Net.WebUtility.HtmlDecode(m.Groups[1].Value), "\\s+", " ").Trim() : null;
		}
		internal override string Show() => title ?? url;
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
	}
	public class ColorDrawable : Drawable { public ColorDrawable(Color color) { } }
	public class BitmapDrawable(Bitmap bitmap) : Drawable { public Bitmap Bitmap => bitmap; }
}

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0 }
}

namespace Java.IO
{
	public class IOException(string message) : Java.Lang.Exception(message);
}

namespace Org.Json
{
	public class JSONException(string message) : Java.Lang.Exception(message);

	// org.json.JSONObject: parses a flat object; a value that is no JSON string keeps its JSON text.
	public class JSONObject : Java.Lang.Object
	{
		readonly Dictionary<string, object> map = new();
		public JSONObject() { }
		public JSONObject(string json)
		{
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json); } catch (JsonException e) { throw new JSONException(e.Message); }
			if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new JSONException("Value " + json + " cannot be converted to JSONObject");
			foreach (var p in doc.RootElement.EnumerateObject())
				map[p.Name] = p.Value.ValueKind switch { JsonValueKind.String => p.Value.GetString(), JsonValueKind.Null => null, _ => p.Value.GetRawText() };
		}
		/// <summary>
		/// A null value is stored here; Android's put removes the name instead.
		/// </summary>
		public JSONObject Put(string name, Java.Lang.Object value) { map[name] = Unbox(value); return this; }
		/// <summary>
		/// A JSON null is stored as null, so this throws for it; Android's getString returns the
		/// text "null".
		/// </summary>
		public string GetString(string name) => map.TryGetValue(name, out var v) && v != null ? v.ToString() : throw new JSONException("No value for " + name);
	}

	public class JSONArray : Java.Lang.Object
	{
		readonly List<object> items = new();
		public int Length() => items.Count;
		public JSONArray Put(Java.Lang.Object value) { items.Add(Unbox(value)); return this; }
		public JSONObject GetJSONObject(int index) => index >= 0 && index < items.Count && items[index] is JSONObject o ? o : throw new JSONException("Value at " + index + " is not a JSONObject");
	}
}

namespace Android.Support.V4.Content
{
	public static class ContextCompat
	{
		public static Permission CheckSelfPermission(Context context, string permission)
		{
			var g = Device.Current.granted;
			lock (g) return g.Contains(permission) ? Permission.Granted : Permission.Denied;
		}
	}

	public class LocalBroadcastManager : Java.Lang.Object
	{
		static readonly LocalBroadcastManager instance = new();
		public static LocalBroadcastManager GetInstance(Context context) => instance;
		public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Device.Current.Register(receiver, filter);
		public void UnregisterReceiver(BroadcastReceiver receiver) => Device.Current.Unregister(receiver);
		public bool SendBroadcast(Intent intent) => Device.Current.SendBroadcast(intent);
	}
}

namespace Android.Support.V4.Widget
{
	// The content is child 0; later children are drawers, shown on the console only while open.
	public class DrawerLayout(Context context) : ViewGroup(context)
	{
		public const int LockModeUnlocked = 0, LockModeLockedClosed = 1;
		public class DrawerOpenedEventArgs : EventArgs { }
		public class DrawerClosedEventArgs : EventArgs { }
		public class DrawerSlideEventArgs : EventArgs { }
		public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
		public event EventHandler<DrawerClosedEventArgs> DrawerClosed;
		public event EventHandler<DrawerSlideEventArgs> DrawerSlide;
		internal readonly HashSet<View> open = new();
		internal override LayoutParams DefaultParams() => new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		public void SetDrawerLockMode(int mode) { if (mode == LockModeLockedClosed) CloseDrawers(); }
		public bool IsDrawerOpen(View drawer) => drawer != null && open.Contains(drawer);
		public void OpenDrawer(View drawer)
		{
			if (drawer == null || !open.Add(drawer)) return;
			// Opening is immediate here, with a single slide event; Android animates, sending many
			// slide events before DrawerOpened.
			DrawerSlide?.Invoke(this, new());
			DrawerOpened?.Invoke(this, new());
		}
		public void CloseDrawers()
		{
			foreach (var d in open.ToList())
				if (open.Remove(d)) { DrawerSlide?.Invoke(this, new()); DrawerClosed?.Invoke(this, new()); }
		}
		/// <summary>
		/// A drawer is any child but the first here; Android decides by the child's layout_gravity.
		/// </summary>
		internal bool IsDrawer(View child) => Children.FirstOrDefault() != child;
	}
}

namespace Android.Support.V7.App
{
	public class ActionBarActivity : Android.Support.V4.App.FragmentActivity
	{
		ActionBar bar;
		public ActionBar SupportActionBar => bar ??= new(this);
		internal override View ActionBarView => bar?.shown == true && bar.showCustom ? bar.CustomView : null;
	}

	// The action bar with its custom view (the console shows the custom view's views).
	public class ActionBar(Context context) : Java.Lang.Object
	{
		internal bool shown = true, showCustom;
		public View CustomView { get; private set; }
		public int Height => 0;
		public void SetCustomView(int resId) => CustomView = LayoutInflater.FromContext(context).Inflate(resId, null);
		public void SetDisplayShowCustomEnabled(bool b) => showCustom = b;
		public void SetDisplayShowTitleEnabled(bool b) { }
		public void SetDisplayShowHomeEnabled(bool b) { }
		public void SetDisplayUseLogoEnabled(bool b) { }
		public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
		public void Hide() => shown = false;
		public void Show() => shown = true;
	}

	// The app-compat alert dialog: the platform one under the support name.
	public class AlertDialog : Android.App.AlertDialog
	{
		AlertDialog(Context context) : base(context) { }
		public new class Builder : Android.App.AlertDialog.Builder { public Builder(Context context) : base(context) { } }
	}
}
