// Stands in for Android.OS (Bundle, IBinder, Build) as the app calls it.
using System.Collections.Generic;
using System.Linq;

namespace Android.OS;

public interface IBinder { }

public enum BuildVersionCodes { M = 23 }
public static class Build
{
	/// <summary>
	/// SdkInt is fixed at M (23) in this stub, while Android reports the API level of the device it
	/// runs on.
	/// </summary>
	public static class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.M; }
}

public sealed class Bundle : Java.Lang.Object
{
	readonly Dictionary<string, object> map = new();
	public Bundle() { }
	public Bundle(Bundle other) => PutAll(other);
	T get<T>(string key, T def) => key != null && map.TryGetValue(key, out var v) && v is T t ? t : def;
	public bool ContainsKey(string key) => key != null && map.ContainsKey(key);
	public ICollection<string> KeySet() => map.Keys.ToList();
	public Java.Lang.Object Get(string key) => Java.Lang.Object.Box(get<object>(key, null));
	internal void PutAll(Bundle b) { if (b != null) foreach (var kv in b.map) map[kv.Key] = kv.Value; }
	public void PutString(string key, string value) => map[key] = value;
	public string GetString(string key) => get<string>(key, null);
	public string GetString(string key, string defaultValue) => get<string>(key, null) ?? defaultValue;
	public void PutInt(string key, int value) => map[key] = value;
	public int GetInt(string key) => get(key, 0);
	public int GetInt(string key, int defaultValue) => get(key, defaultValue);
	public void PutBoolean(string key, bool value) => map[key] = value;
	public bool GetBoolean(string key, bool defaultValue) => get(key, defaultValue);
	public void PutStringArrayList(string key, IList<string> value) => map[key] = value?.ToList();
	public IList<string> GetStringArrayList(string key) => get<List<string>>(key, null);
	public override string ToString() => "Bundle[{" + string.Join(", ", map.Select(kv => kv.Key + "=" + kv.Value)) + "}]";
}
