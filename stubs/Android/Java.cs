// Stands in for Java.Lang (Xamarin's wrappers of java.lang) and Org.Json as the app calls them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Java.Lang
{
    /// <summary>Base of every Java object; also boxes the primitive values the implicit conversions wrap.</summary>
    public partial class Object : IDisposable
    {
        internal object boxed;
        public Object() { }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        public virtual void Dispose() { }
        public override string ToString() => boxed is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : boxed is bool b ? (b ? "true" : "false") : boxed != null ? boxed.ToString() : base.ToString();
        public override bool Equals(object o) => boxed != null && o is Object j ? Equals(boxed, j.boxed) : base.Equals(o);
        public override int GetHashCode() => boxed != null ? boxed.GetHashCode() : base.GetHashCode();
        internal static Object Box(object v) => v == null ? null : v as Object ?? new Object { boxed = v };
        internal static object Unbox(Object o) => o == null ? null : o.boxed ?? o;
        public static implicit operator Object(string v) => Box(v);
        public static implicit operator Object(int v) => Box(v);
        public static implicit operator Object(bool v) => Box(v);
        public static implicit operator Object(long v) => Box(v);
        public static implicit operator Object(double v) => Box(v);
        public static explicit operator string(Object o) => o?.ToString();
        public static explicit operator int(Object o) => Convert.ToInt32(o.boxed, CultureInfo.InvariantCulture);
        public static explicit operator bool(Object o) => Convert.ToBoolean(o.boxed, CultureInfo.InvariantCulture);
        public static explicit operator long(Object o) => Convert.ToInt64(o.boxed, CultureInfo.InvariantCulture);
        public static explicit operator double(Object o) => Convert.ToDouble(o.boxed, CultureInfo.InvariantCulture);
    }

    public partial class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
    }

    public partial class SecurityException : Exception
    {
        public SecurityException() { }
        public SecurityException(string message) : base(message) { }
    }

    public partial class IllegalStateException : Exception
    {
        public IllegalStateException(string message) : base(message) { }
    }

    /// <summary>java.lang.String: only String.Format with Java's format syntax (%s, %d, %1$s).</summary>
    public sealed partial class String : Object
    {
        static readonly Regex spec = new Regex(@"%(?:(\d+)\$)?([-#+ 0,(]*)(\d+)?(?:\.(\d+))?([sSdfxX%n])");

        public static string Format(string format, params Object[] args)
        {
            int next = 0;
            return spec.Replace(format ?? "", m =>
            {
                char conv = m.Groups[5].Value[0];
                if (conv == '%') return "%";
                if (conv == 'n') return "\n";
                int i = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                object v = args != null && i < args.Length ? Unbox(args[i]) : null;
                string s = conv switch
                {
                    'd' => Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
                    'f' => Convert.ToDouble(v, CultureInfo.InvariantCulture).ToString("F" + (m.Groups[4].Success ? m.Groups[4].Value : "6"), CultureInfo.InvariantCulture),
                    'x' => Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString("x"),
                    'X' => Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString("X"),
                    _ => v == null ? "null" : v is bool b ? (b ? "true" : "false") : Convert.ToString(v, CultureInfo.InvariantCulture),
                };
                if (conv == 'S') s = s.ToUpperInvariant();
                if (m.Groups[3].Success) { int w = int.Parse(m.Groups[3].Value); s = m.Groups[2].Value.Contains('-') ? s.PadRight(w) : s.PadLeft(w, m.Groups[2].Value.Contains('0') ? '0' : ' '); }
                return s;
            });
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }
}

namespace Org.Json
{
    public partial class JSONException : Java.Lang.Exception { public JSONException(string message) : base(message) { } }

    /// <summary>org.json.JSONObject: parses with System.Text.Json; values are strings, numbers, booleans, objects, arrays.</summary>
    public partial class JSONObject : Java.Lang.Object
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();
        public JSONObject() { }
        public JSONObject(string json)
        {
            System.Text.Json.JsonDocument doc;
            try { doc = System.Text.Json.JsonDocument.Parse(json); } catch (System.Text.Json.JsonException e) { throw new JSONException(e.Message); }
            if (doc.RootElement.ValueKind != System.Text.Json.JsonValueKind.Object) throw new JSONException("Value " + json + " cannot be converted to JSONObject");
            foreach (var p in doc.RootElement.EnumerateObject()) map[p.Name] = From(p.Value);
        }
        internal static object From(System.Text.Json.JsonElement e)
        {
            switch (e.ValueKind)
            {
                case System.Text.Json.JsonValueKind.Object: return new JSONObject(e.GetRawText());
                case System.Text.Json.JsonValueKind.Array: var a = new JSONArray(); foreach (var x in e.EnumerateArray()) a.items.Add(From(x)); return a;
                case System.Text.Json.JsonValueKind.String: return e.GetString();
                case System.Text.Json.JsonValueKind.Number: return e.TryGetInt64(out var l) ? l : e.GetDouble();
                case System.Text.Json.JsonValueKind.True: return true;
                case System.Text.Json.JsonValueKind.False: return false;
                default: return null;
            }
        }
        internal static string Quote(object v) => v switch
        {
            null => "null",
            string s => System.Text.Json.JsonSerializer.Serialize(s),
            bool b => b ? "true" : "false",
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => v.ToString(),
        };
        public JSONObject Put(string name, Java.Lang.Object value) { map[name] = Unbox(value); return this; }
        public string GetString(string name)
        {
            if (!map.TryGetValue(name, out var v) || v == null) throw new JSONException("No value for " + name);
            return v is string s ? s : Quote(v);
        }
        public override string ToString() => "{" + string.Join(",", map.Select(kv => Quote(kv.Key) + ":" + Quote(kv.Value))) + "}";
    }

    public partial class JSONArray : Java.Lang.Object
    {
        internal readonly List<object> items = new List<object>();
        public JSONArray() { }
        public int Length() => items.Count;
        public JSONArray Put(Java.Lang.Object value) { items.Add(Unbox(value)); return this; }
        public JSONObject GetJSONObject(int index) => index >= 0 && index < items.Count && items[index] is JSONObject o ? o : throw new JSONException("Value at " + index + " is not a JSONObject");
        public override string ToString() => "[" + string.Join(",", items.Select(JSONObject.Quote)) + "]";
    }
}
