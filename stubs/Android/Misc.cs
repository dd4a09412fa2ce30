// Stands in for Android.Content.PM (package info), Android.OS.Build, Android.Util.Log, Android.Preferences, Android.Media, Android.Telephony and Android.Webkit as the app calls them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.Content;
using AndroidStandIn;

namespace Android.Content.PM
{
    public partial class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo { VersionCode = Device.Current.VersionCode };
    }
    public partial class PackageInfo : Java.Lang.Object
    {
        public int VersionCode { get; set; }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { M = 23 }
    public static partial class Build
    {
        public static partial class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.M; }
    }
}

namespace Android.Util
{
    public partial interface IAttributeSet { }
    /// <summary>Writes nothing unless ANDROID_LOG is set (then to stderr).</summary>
    public static partial class Log
    {
        public static int Debug(string tag, string msg)
        {
            if (Environment.GetEnvironmentVariable("ANDROID_LOG") != null) Console.Error.WriteLine("D/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Preferences
{
    public static partial class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Device.Current.Preferences(Device.Current.PackageName + "_preferences");
    }
}

namespace AndroidStandIn
{
    /// <summary>Shared preferences kept as dataDir/shared_prefs/NAME.json.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly string file;
        readonly Dictionary<string, JsonElement> map = new Dictionary<string, JsonElement>();
        public SharedPreferences(string file)
        {
            this.file = file;
            if (File.Exists(file))
                foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject()) map[p.Name] = p.Value.Clone();
        }
        T Get<T>(string key, T def, Func<JsonElement, T> f) { lock (map) return map.TryGetValue(key, out var v) ? f(v) : def; }
        public string GetString(string key, string defValue) => Get(key, defValue, v => v.ValueKind == JsonValueKind.Null ? null : v.GetString());
        public int GetInt(string key, int defValue) => Get(key, defValue, v => v.GetInt32());
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue, v => v.GetBoolean());
        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences p;
            readonly List<Action<Dictionary<string, JsonElement>>> ops = new List<Action<Dictionary<string, JsonElement>>>();
            public Editor(SharedPreferences p) { this.p = p; }
            ISharedPreferencesEditor Put(string key, object value) { var e = JsonSerializer.SerializeToElement(value); ops.Add(m => m[key] = e); return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) { ops.Add(m => m.Remove(key)); return this; }
            public ISharedPreferencesEditor Clear() { ops.Insert(0, m => m.Clear()); return this; }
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
            public void Apply() => Commit();
        }
    }
}

namespace Android.Media
{
    /// <summary>Plays nothing: Start records the raw resource's name in Device.Sounds.</summary>
    public partial class MediaPlayer : Java.Lang.Object
    {
        readonly string name;
        MediaPlayer(string name) { this.name = name; }
        public static MediaPlayer Create(Context context, int resid)
        {
            var n = Device.Current.Res.Name(resid);
            return n.kind == "Raw" ? new MediaPlayer(n.name) : null;
        }
        public void Start() { lock (Device.Current.Sounds) Device.Current.Sounds.Add(name); }
        public void Stop() { }
    }
}

namespace Android.Telephony
{
    public partial class TelephonyManager : Java.Lang.Object
    {
        public string DeviceId => null;
    }
}

namespace Android.Webkit
{
    /// <summary>Loads file:///android_asset/X from the app's embedded assets; the console shows the page's title or first text.</summary>
    public partial class WebView : Android.Views.View
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        internal string Url;
        internal string page;
        public void LoadUrl(string url)
        {
            Url = url; page = null;
            const string asset = "file:///android_asset/";
            if (!url.StartsWith(asset)) return;
            using var s = Device.Current.App.GetManifestResourceStream("Assets/" + url.Substring(asset.Length));
            if (s != null) page = new StreamReader(s).ReadToEnd();
        }
        internal override string Show()
        {
            if (page == null) return Url;
            var m = System.Text.RegularExpressions.Regex.Match(page, "<title>(.*?)</title>", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var text = m.Success ? m.Groups[1].Value : System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(page, "(?s)<(script|style|head).*?</\\1>", ""), "<[^>]+>", " ");
            text = System.Text.RegularExpressions.Regex.Replace(System.Net.WebUtility.HtmlDecode(text), "\\s+", " ").Trim();
            return text.Length > 80 ? text.Substring(0, 80) + "..." : text;
        }
    }
}
