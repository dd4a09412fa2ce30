// Replacement for System.Json (not served by NuGet): JSON values, parsing handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace System.Json
{
	public enum JsonType { String, Number, Object, Array, Boolean }

	public abstract class JsonValue
	{
		public abstract JsonType JsonType { get; }

		public virtual int Count { get { throw new InvalidOperationException ("Count is only defined on JsonObject and JsonArray"); } }

		public virtual JsonValue this [string key] {
			get { throw new InvalidOperationException ("Not a JsonObject"); }
			set { throw new InvalidOperationException ("Not a JsonObject"); }
		}

		public virtual JsonValue this [int index] {
			get { throw new InvalidOperationException ("Not a JsonArray"); }
			set { throw new InvalidOperationException ("Not a JsonArray"); }
		}

		public virtual bool ContainsKey (string key)
		{
			throw new InvalidOperationException ("Not a JsonObject");
		}

		public static JsonValue Parse (string jsonString)
		{
			using (var doc = JsonDocument.Parse (jsonString))
				return from (doc.RootElement);
		}

		static JsonValue from (JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var o = new JsonObject ();
				foreach (var p in e.EnumerateObject ())
					o [p.Name] = from (p.Value);
				return o;
			case JsonValueKind.Array:
				var a = new JsonArray ();
				foreach (var item in e.EnumerateArray ())
					a.Add (from (item));
				return a;
			case JsonValueKind.String: return new JsonPrimitive (e.GetString ());
			case JsonValueKind.Number:
				long l;
				return e.TryGetInt64 (out l) ? new JsonPrimitive (l) : new JsonPrimitive (e.GetDouble ());
			case JsonValueKind.True: return new JsonPrimitive (true);
			case JsonValueKind.False: return new JsonPrimitive (false);
			default: return null;
			}
		}

		internal abstract void write (Utf8JsonWriter w);

		internal static void write (Utf8JsonWriter w, JsonValue v)
		{
			if (v is null) w.WriteNullValue (); else v.write (w);
		}

		public override string ToString ()
		{
			var ms = new MemoryStream ();
			using (var w = new Utf8JsonWriter (ms))
				write (w);
			return Encoding.UTF8.GetString (ms.ToArray ());
		}

		static object value (JsonValue v)
		{
			if (v is JsonPrimitive p) return p.Value;
			throw new InvalidCastException ("Not a JSON primitive: " + v.JsonType);
		}

		static T number<T> (JsonValue v, Func<object, T> convert)
		{
			if (v is null) throw new ArgumentNullException ("value");
			object o = value (v);
			if (o is string || o is bool) throw new InvalidCastException ("Not a JSON number");
			return convert (o);
		}

		public static implicit operator string (JsonValue v)
		{
			if (v is null) return null;
			object o = value (v);
			if (o is string s) return s;
			if (o is bool b) return b ? "true" : "false";
			return Convert.ToString (o, CultureInfo.InvariantCulture);
		}

		public static implicit operator int (JsonValue v) { return number (v, o => Convert.ToInt32 (o, CultureInfo.InvariantCulture)); }
		public static implicit operator long (JsonValue v) { return number (v, o => Convert.ToInt64 (o, CultureInfo.InvariantCulture)); }
		public static implicit operator double (JsonValue v) { return number (v, o => Convert.ToDouble (o, CultureInfo.InvariantCulture)); }
		public static implicit operator float (JsonValue v) { return number (v, o => Convert.ToSingle (o, CultureInfo.InvariantCulture)); }

		public static implicit operator bool (JsonValue v)
		{
			if (v is null) throw new ArgumentNullException ("value");
			if (value (v) is bool b) return b;
			throw new InvalidCastException ("Not a JSON boolean");
		}

		public static implicit operator DateTime (JsonValue v)
		{
			if (v is null) throw new ArgumentNullException ("value");
			return DateTime.Parse ((string)v, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		public static implicit operator JsonValue (string v) { return v == null ? null : new JsonPrimitive (v); }
		public static implicit operator JsonValue (int v) { return new JsonPrimitive (v); }
		public static implicit operator JsonValue (long v) { return new JsonPrimitive (v); }
		public static implicit operator JsonValue (bool v) { return new JsonPrimitive (v); }
		public static implicit operator JsonValue (double v) { return new JsonPrimitive (v); }
		public static implicit operator JsonValue (float v) { return new JsonPrimitive (v); }
		public static implicit operator JsonValue (DateTime v) { return new JsonPrimitive (v); }
	}

	public class JsonPrimitive : JsonValue
	{
		public object Value { get; private set; }

		public JsonPrimitive (string value) { Value = value; }
		public JsonPrimitive (int value) { Value = (long)value; }
		public JsonPrimitive (long value) { Value = value; }
		public JsonPrimitive (bool value) { Value = value; }
		public JsonPrimitive (double value) { Value = value; }
		public JsonPrimitive (float value) { Value = (double)value; }
		public JsonPrimitive (DateTime value) { Value = value.ToString ("o", CultureInfo.InvariantCulture); }

		public override JsonType JsonType {
			get { return Value is string ? JsonType.String : Value is bool ? JsonType.Boolean : JsonType.Number; }
		}

		internal override void write (Utf8JsonWriter w)
		{
			if (Value is string s) w.WriteStringValue (s);
			else if (Value is bool b) w.WriteBooleanValue (b);
			else if (Value is long l) w.WriteNumberValue (l);
			else w.WriteNumberValue ((double)Value);
		}
	}

	public class JsonObject : JsonValue, IEnumerable<KeyValuePair<string, JsonValue>>
	{
		readonly Dictionary<string, JsonValue> map = new Dictionary<string, JsonValue> ();

		public override JsonType JsonType { get { return JsonType.Object; } }
		public override int Count { get { return map.Count; } }

		public override JsonValue this [string key] {
			get { return map [key]; }
			set { map [key] = value; }
		}

		public void Add (string key, JsonValue value) { map.Add (key, value); }
		public override bool ContainsKey (string key) { return map.ContainsKey (key); }

		public IEnumerator<KeyValuePair<string, JsonValue>> GetEnumerator () { return map.GetEnumerator (); }
		IEnumerator IEnumerable.GetEnumerator () { return GetEnumerator (); }

		internal override void write (Utf8JsonWriter w)
		{
			w.WriteStartObject ();
			foreach (var p in map) {
				w.WritePropertyName (p.Key);
				write (w, p.Value);
			}
			w.WriteEndObject ();
		}
	}

	public class JsonArray : JsonValue, IList<JsonValue>
	{
		readonly List<JsonValue> list = new List<JsonValue> ();

		public JsonArray (params JsonValue[] items) { list.AddRange (items); }

		public override JsonType JsonType { get { return JsonType.Array; } }
		public override int Count { get { return list.Count; } }
		public bool IsReadOnly { get { return false; } }

		public override JsonValue this [int index] {
			get { return list [index]; }
			set { list [index] = value; }
		}

		public void Add (JsonValue item) { list.Add (item); }
		public void Clear () { list.Clear (); }
		public bool Contains (JsonValue item) { return list.Contains (item); }
		public void CopyTo (JsonValue[] array, int index) { list.CopyTo (array, index); }
		public int IndexOf (JsonValue item) { return list.IndexOf (item); }
		public void Insert (int index, JsonValue item) { list.Insert (index, item); }
		public bool Remove (JsonValue item) { return list.Remove (item); }
		public void RemoveAt (int index) { list.RemoveAt (index); }

		public IEnumerator<JsonValue> GetEnumerator () { return list.GetEnumerator (); }
		IEnumerator IEnumerable.GetEnumerator () { return GetEnumerator (); }

		internal override void write (Utf8JsonWriter w)
		{
			w.WriteStartArray ();
			foreach (var v in list)
				write (w, v);
			w.WriteEndArray ();
		}
	}
}
