// The host's resource table: names and numbers from the app's Resource class, values from its embedded resource files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace AndroidStandIn.Resources;

sealed class Table
{
	readonly Assembly app;
	readonly Dictionary<string, Dictionary<string, int>> byName = new();
	readonly Dictionary<int, (string kind, string name)> byId = new();
	readonly Dictionary<string, Dictionary<string, string>> values = new();

	public Table(Assembly app)
	{
		this.app = app;
		var res = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested);
		foreach (var kind in res?.GetNestedTypes() ?? Type.EmptyTypes)
		{
			var d = byName[kind.Name] = new();
			foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
			{
				int v = (int)f.GetValue(null);
				d[f.Name] = v;
				byId.TryAdd(v, (kind.Name, f.Name));
			}
		}
		foreach (var file in new[] { "strings", "colors", "dimens" })
		{
			using var s = app.GetManifestResourceStream("Resources/values/" + file + ".xml");
			if (s == null) continue;
			foreach (var e in XDocument.Load(s).Root.Elements())
			{
				var tag = e.Name.LocalName;
				(values.TryGetValue(tag, out var d) ? d : values[tag] = new())[(string)e.Attribute("name")] = e.Value;
			}
		}
	}

	public (string kind, string name) Name(int id) => byId.TryGetValue(id, out var n) ? n : default;
	public string IdName(int id) => Name(id) is ("Id", var n) ? n : null;
	public int Id(string kind, string name) => byName.TryGetValue(kind, out var d) && d.TryGetValue(name, out var v) ? v : 0;
	string Value(string tag, string name) => values.TryGetValue(tag, out var d) && d.TryGetValue(name, out var v) ? v : null;
	public static Exception NotFound(int id) => new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
	// The value of a resource of this kind from values/*.xml; NotFound otherwise.
	string Value(int id, string kind, string tag) => Name(id) is var n && n.kind == kind && Value(tag, n.name) is string v ? v : throw NotFound(id);

	public string String(int id) => Unescape(Value(id, "String", "string"));
	static string Unescape(string v)
	{
		v = v.Trim();
		if (v.Length >= 2 && v[0] == '"' && v[^1] == '"') v = v[1..^1];
		return v.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
	}
	// "@string/x" or a literal.
	public string Text(string attr) => attr != null && attr.StartsWith("@string/") && Value("string", attr[8..]) is string v ? Unescape(v) : attr;
	public int Color(int id)
	{
		var v = Value(id, "Color", "color").Trim().TrimStart('#');
		if (v.Length is 3 or 4) v = string.Concat(v.Select(c => new string(c, 2)));
		uint x = uint.Parse(v, NumberStyles.HexNumber);
		return unchecked((int)(v.Length == 6 ? x | 0xFF000000 : x));
	}
	public float Dimension(int id, float density)
	{
		var v = Value(id, "Dimension", "dimen").Trim();
		string unit = new(v.SkipWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
		float f = float.Parse(v[..^unit.Length], CultureInfo.InvariantCulture);
		// Here sp is scaled by the density alone, and pt, in and mm come back as the bare number,
		// while Android scales sp by the font-scaled density and converts those units to pixels.
		return unit is "dp" or "dip" or "sp" ? f * density : f;
	}
	// The embedded file of a layout, raw, drawable or xml resource (null when none).
	public Stream Open(int id)
	{
		var n = Name(id);
		var match = n.kind == null ? null : app.GetManifestResourceNames().FirstOrDefault(r => r.StartsWith("Resources/" + n.kind.ToLowerInvariant() + "/") && Path.GetFileNameWithoutExtension(r) == n.name);
		return match == null ? null : app.GetManifestResourceStream(match);
	}
}
