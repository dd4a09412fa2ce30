// Stands in for Android.Content (Context, Intent, receivers, preferences) as the app calls it.
using System;
using System.IO;
using Android.OS;
using AndroidStandIn;

namespace Android.Content;

public abstract class Context : Java.Lang.Object
{
	public const string NotificationService = "notification", LocationService = "location", InputMethodService = "input_method", TelephonyService = "phone";
	public virtual Context ApplicationContext => Device.Current?.Application ?? this;
	public virtual string PackageName => Device.Current?.PackageName;
	public virtual void StartActivity(Intent intent) => Device.Current.StartActivity(this, intent, null);
	public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
	public virtual ComponentName StartService(Intent service) => Device.Current.StartService(service);
	public virtual Res.Resources Resources => Res.Resources.System;
	public string GetString(int resId) => Resources.GetString(resId);
	public virtual Java.Lang.Object GetSystemService(string name) => Device.Current.SystemService(name);
	public virtual ContentResolver ContentResolver => new();
	public Res.AssetManager Assets => new();
}

public class ContextWrapper : Context { }

public sealed class ComponentName : Java.Lang.Object { public ComponentName(Context context, Type type) { } }

public class Intent : Java.Lang.Object
{
	public const string ActionView = "android.intent.action.VIEW", ActionGetContent = "android.intent.action.GET_CONTENT";
	public Intent() { }
	public Intent(string action) { Action = action; }
	public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
	public Intent(Context context, Type type) { ComponentType = type; }
	public Intent(Intent o)
	{
		Action = o.Action; Data = o.Data; Type = o.Type; ComponentType = o.ComponentType; chooserTarget = o.chooserTarget;
		extras = o.Extras;
	}

	Bundle extras;
	internal Intent chooserTarget;
	internal Type ComponentType;
	public string Action { get; set; }
	public Android.Net.Uri Data { get; set; }
	public string Type { get; set; }
	public Bundle Extras => extras == null ? null : new Bundle(extras);
	Bundle ex => extras ??= new Bundle();

	public Intent SetAction(string action) { Action = action; return this; }
	public Intent SetType(string type) { Type = type; return this; }
	public Intent PutExtra(string name, string value) { ex.PutString(name, value); return this; }
	public Intent PutExtra(string name, bool value) { ex.PutBoolean(name, value); return this; }
	public Intent PutExtras(Bundle extras) { ex.PutAll(extras); return this; }
	public bool HasExtra(string name) => extras != null && extras.ContainsKey(name);
	/// <summary>
	/// The target is kept in an internal field here, not in the android.intent.extra.INTENT extra
	/// that Android's createChooser sets, so Extras and HasExtra do not show it.
	/// </summary>
	public static Intent CreateChooser(Intent target, string title) => new Intent("android.intent.action.CHOOSER") { chooserTarget = target }.PutExtra("android.intent.extra.TITLE", title);
	public override string ToString() => "Intent { " + (Action ?? ComponentType?.Name) + (Data != null ? " " + Data : "") + (extras != null ? " " + extras : "") + " }";
}

public class IntentFilter(string action) : Java.Lang.Object { internal bool HasAction(string a) => a == action; }

public abstract class BroadcastReceiver : Java.Lang.Object
{
	public abstract void OnReceive(Context context, Intent intent);
}

public class DialogClickEventArgs(int which) : EventArgs { public int Which => which; }

// Opens file Uris; reading needs the granted storage permission.
public class ContentResolver : Java.Lang.Object
{
	public Stream OpenInputStream(Android.Net.Uri uri)
	{
		const string perm = Manifest.Permission.ReadExternalStorage;
		if (!Device.Current.granted.Contains(perm)) throw new Java.Lang.SecurityException("Permission Denial: reading " + uri + " requires " + perm);
		// Only file Uris open in this stub; Android also opens content and android.resource Uris
		// through their providers.
		if (uri.Scheme != "file") throw new FileNotFoundException("No content provider: " + uri);
		return File.OpenRead(uri.Path);
	}
}

public interface ISharedPreferences
{
	string GetString(string key, string defValue);
	int GetInt(string key, int defValue);
	bool GetBoolean(string key, bool defValue);
	ISharedPreferencesEditor Edit();
}
public interface ISharedPreferencesEditor
{
	ISharedPreferencesEditor PutString(string key, string value);
	ISharedPreferencesEditor PutInt(string key, int value);
	ISharedPreferencesEditor PutBoolean(string key, bool value);
	ISharedPreferencesEditor Remove(string key);
	bool Commit();
	void Apply();
}
