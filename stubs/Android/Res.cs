// The host's resource table: names and numbers from the app's Resource class, values from its embedded resource files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace AndroidStandIn.Resources
{
    /// <summary>Names and numbers from the app's Resource class; values from the embedded XML files.</summary>
    sealed class Table
    {
        public readonly Assembly App;
        readonly Dictionary<string, Dictionary<string, int>> byName = new Dictionary<string, Dictionary<string, int>>();
        readonly Dictionary<int, (string kind, string name)> byId = new Dictionary<int, (string, string)>();
        readonly Dictionary<string, Dictionary<string, string>> values = new Dictionary<string, Dictionary<string, string>>();

        public Table(Assembly app)
        {
            App = app;
            var res = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested);
            if (res != null)
                foreach (var kind in res.GetNestedTypes())
                {
                    var d = byName[kind.Name] = new Dictionary<string, int>();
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
                    var d = values.TryGetValue(e.Name.LocalName, out var x) ? x : values[e.Name.LocalName] = new Dictionary<string, string>();
                    d[(string)e.Attribute("name")] = e.Value;
                }
            }
        }

        public (string kind, string name) Name(int id) => byId.TryGetValue(id, out var n) ? n : (null, null);
        public string IdName(int id) { var n = Name(id); return n.kind == "Id" ? n.name : null; }
        public int Id(string kind, string name) => byName.TryGetValue(kind, out var d) && d.TryGetValue(name, out var v) ? v : 0;
        public string Value(string tag, string name) => values.TryGetValue(tag, out var d) && d.TryGetValue(name, out var v) ? v : null;

        static Exception NotFound(int id) => new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));

        public string String(int id)
        {
            var n = Name(id);
            var v = n.kind == "String" ? Value("string", n.name) : null;
            if (v == null) throw NotFound(id);
            return Unescape(v);
        }
        static string Unescape(string v)
        {
            v = v.Trim();
            if (v.Length >= 2 && v[0] == '"' && v[^1] == '"') v = v.Substring(1, v.Length - 2);
            return v.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
        }
        /// <summary>"@string/x" or a literal.</summary>
        public string Text(string attr)
        {
            if (attr == null) return null;
            if (attr.StartsWith("@string/")) { var v = Value("string", attr.Substring(8)); return v == null ? attr : Unescape(v); }
            return attr;
        }
        public int Color(int id)
        {
            var n = Name(id);
            var v = n.kind == "Color" ? Value("color", n.name) : null;
            if (v == null) throw NotFound(id);
            return ParseColor(v);
        }
        public static int ParseColor(string v)
        {
            v = v.Trim().TrimStart('#');
            if (v.Length == 3 || v.Length == 4) v = string.Concat(v.Select(c => new string(c, 2)));
            uint x = uint.Parse(v, NumberStyles.HexNumber);
            if (v.Length == 6) x |= 0xFF000000;
            return unchecked((int)x);
        }
        public float Dimension(int id, float density)
        {
            var n = Name(id);
            var v = n.kind == "Dimension" ? Value("dimen", n.name) : null;
            if (v == null) throw NotFound(id);
            v = v.Trim();
            string unit = new string(v.SkipWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            float f = float.Parse(v.Substring(0, v.Length - unit.Length), CultureInfo.InvariantCulture);
            return unit == "dp" || unit == "dip" || unit == "sp" ? f * density : f;
        }
        /// <summary>The embedded file of a layout, raw, drawable or xml resource (null when none).</summary>
        public System.IO.Stream Open(int id, out string fileName)
        {
            var n = Name(id); fileName = null;
            if (n.kind == null) return null;
            string dir = n.kind == "Layout" ? "layout" : n.kind.ToLowerInvariant();
            var match = App.GetManifestResourceNames().FirstOrDefault(r => r.StartsWith("Resources/" + dir + "/") &&
                System.IO.Path.GetFileNameWithoutExtension(r) == n.name);
            if (match == null) return null;
            fileName = System.IO.Path.GetFileName(match);
            return App.GetManifestResourceStream(match);
        }
    }
}
