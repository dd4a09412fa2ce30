// Stands in for Android.Net (Uri) as the app calls it.
using System;

namespace Android.Net
{
    public abstract partial class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);
        internal static Uri FromFile(string path) => new StringUri("file://" + System.IO.Path.GetFullPath(path));
        internal abstract string Scheme { get; }
        public abstract string Path { get; }
        sealed class StringUri : Uri
        {
            readonly string s;
            public StringUri(string s) { this.s = s; }
            System.Uri U => System.Uri.TryCreate(s, UriKind.Absolute, out var u) ? u : null;
            internal override string Scheme => U?.Scheme;
            public override string Path => U != null ? System.Uri.UnescapeDataString(U.AbsolutePath) : s;
            public override string ToString() => s;
        }
    }
}
