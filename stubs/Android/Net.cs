// Stands in for Android.Net (Uri) as the app calls it.
namespace Android.Net;

public sealed class Uri(string s) : Java.Lang.Object
{
	public static Uri Parse(string uriString) => new(uriString);
	internal static Uri FromFile(string path) => new("file://" + System.IO.Path.GetFullPath(path));
	System.Uri U => System.Uri.TryCreate(s, System.UriKind.Absolute, out var u) ? u : null;
	internal string Scheme => U?.Scheme;
	public string Path => U != null ? System.Uri.UnescapeDataString(U.AbsolutePath) : s;
	public override string ToString() => s;
}
