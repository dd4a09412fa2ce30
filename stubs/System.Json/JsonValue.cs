// Replacement for System.Json (not served by NuGet): JSON values, parsing handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace System.Json
{
	public abstract class JsonValue
	{
		public virtual JsonValue this [string key] { get => throw not ("JsonObject"); set => throw not ("JsonObject"); }
		public virtual bool ContainsKey (string key) => throw not ("JsonObject");
		static InvalidOperationException not (string type) => new InvalidOperationException ("Not a " + type);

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
			case JsonValueKind.Array: return new JsonArray (e.EnumerateArray ().Select (from).ToArray ());
			case JsonValueKind.String: return new JsonPrimitive (e.GetString ());
			case JsonValueKind.Number: return e.TryGetInt64 (out var l) ? new JsonPrimitive (l) : new JsonPrimitive (e.GetDouble ());
			case JsonValueKind.True:
			case JsonValueKind.False: return new JsonPrimitive (e.GetBoolean ());
			default: return null;
			}
		}

		// The value as plain .NET objects (dictionaries, lists, primitives) for System.Text.Json to write.
		internal abstract object plain ();
		internal static object plain (JsonValue v) => v?.plain ();
		public override string ToString () => JsonSerializer.Serialize (plain ());

		static object value (JsonValue v) => v is JsonPrimitive p ? p.Value : throw new InvalidCastException ("Not a JSON primitive: " + v.GetType ().Name);
		static object notNull (JsonValue v) => v is null ? throw new ArgumentNullException ("value") : value (v);

		public static implicit operator string (JsonValue v) => v is null ? null : value (v) switch {
			string s => s,
			bool b => b ? "true" : "false",
			var o => Convert.ToString (o, CultureInfo.InvariantCulture)
		};

		public static implicit operator int (JsonValue v) => notNull (v) switch {
			string or bool => throw new InvalidCastException ("Not a JSON number"),
			var o => Convert.ToInt32 (o, CultureInfo.InvariantCulture)
		};

		public static implicit operator bool (JsonValue v) => notNull (v) is bool b ? b : throw new InvalidCastException ("Not a JSON boolean");
		public static implicit operator DateTime (JsonValue v) => v is null ? throw new ArgumentNullException ("value") : DateTime.Parse ((string)v, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		public static implicit operator JsonValue (string v) => v == null ? null : new JsonPrimitive (v);
	}

	public class JsonPrimitive : JsonValue
	{
		// A string, a long, a double or a bool.
		public object Value { get; }
		internal JsonPrimitive (object value) { Value = value; }
		internal override object plain () => Value;
	}

	/// <summary>
	/// Unlike System.Json's JsonObject, which implements IDictionary&lt;string, JsonValue&gt;, this
	/// stub offers only the indexer, Add, ContainsKey and enumeration. It has no Remove, Keys,
	/// Values or Count.
	/// </summary>
	public class JsonObject : JsonValue, IEnumerable<KeyValuePair<string, JsonValue>>
	{
		readonly Dictionary<string, JsonValue> map = new Dictionary<string, JsonValue> ();

		public override JsonValue this [string key] { get => map [key]; set => map [key] = value; }
		public void Add (string key, JsonValue value) => map.Add (key, value);
		public override bool ContainsKey (string key) => map.ContainsKey (key);
		public IEnumerator<KeyValuePair<string, JsonValue>> GetEnumerator () => map.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
		internal override object plain () => map.ToDictionary (p => p.Key, p => plain (p.Value));
	}

	/// <summary>
	/// Unlike System.Json's JsonArray, which implements IList&lt;JsonValue&gt;, this stub has no
	/// Add, Insert or Remove. Its length is fixed by the constructor, and only indexed set can
	/// change an item.
	/// </summary>
	public class JsonArray : JsonValue, IEnumerable<JsonValue>
	{
		readonly List<JsonValue> list;

		public JsonArray (params JsonValue[] items) { list = new List<JsonValue> (items); }
		public int Count => list.Count;
		public JsonValue this [int index] { get => list [index]; set => list [index] = value; }
		public IEnumerator<JsonValue> GetEnumerator () => list.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
		internal override object plain () => list.Select (plain).ToList ();
	}
}
