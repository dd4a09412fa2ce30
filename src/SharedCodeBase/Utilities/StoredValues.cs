// Small JSON file in the personal folder (on Linux $HOME/Documents, made if missing) that keeps Authentication's and Settings' values across starts.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace SharedCodeBase.Utilities
{
	public abstract class StoredValues
	{
		readonly string file;
		readonly JObject values;

		protected StoredValues (string fileName)
		{
			file = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), fileName);
			values = File.Exists (file) ? JObject.Parse (File.ReadAllText (file)) : new JObject ();
		}

		protected T get<T> ([CallerMemberName] string key = null)
		{
			JToken v;
			return values.TryGetValue (key, out v) ? v.ToObject<T> () : default (T);
		}

		protected void set (object value, [CallerMemberName] string key = null)
		{
			lock (values) {
				values [key] = value == null ? JValue.CreateNull () : JToken.FromObject (value);
				File.WriteAllText (file, values.ToString ());
			}
		}
	}
}
