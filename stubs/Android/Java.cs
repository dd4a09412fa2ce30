// Stands in for Java.Lang (Xamarin's wrappers of java.lang) as the app calls it.
using System;
using System.Text.RegularExpressions;

namespace Java.Lang;

// Base of every Java object; also boxes the values Bundle.Get and the implicit conversion wrap.
public class Object : IDisposable
{
	internal object boxed;
	public virtual void Dispose() { }
	public override string ToString() => boxed != null ? boxed.ToString() : base.ToString();
	public override bool Equals(object o) => boxed != null && o is Object j ? Equals(boxed, j.boxed) : base.Equals(o);
	public override int GetHashCode() => boxed != null ? boxed.GetHashCode() : base.GetHashCode();
	internal static Object Box(object v) => v == null ? null : v as Object ?? new Object { boxed = v };
	internal static object Unbox(Object o) => o?.boxed ?? o;
	public static implicit operator Object(string v) => Box(v);
}

public class Exception(string message) : System.Exception(message);
public class SecurityException(string message) : Exception(message);
public class IllegalStateException(string message) : Exception(message);

// java.lang.String: only String.Format with %s and %1$s, as the app's strings use them.
public sealed class String : Object
{
	public static string Format(string format, params Object[] args)
	{
		int next = 0;
		return Regex.Replace(format ?? "", @"%(?:(\d+)\$)?s", m =>
		{
			int i = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
			return (args != null && i < args.Length ? Unbox(args[i]) : null)?.ToString() ?? "null";
		});
	}
}
