// Stands in for Android.Content.Res (Resources, ColorStateList, assets) as the app calls it.
using System.IO;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidStandIn;
using AndroidStandIn.Resources;

namespace Android.Content.Res;

public class Resources : Java.Lang.Object
{
	public class NotFoundException(string message) : Java.Lang.Exception(message);
	public static Resources System { get; } = new();
	static Table T => Device.Current.Res;
	public DisplayMetrics DisplayMetrics { get; } = new();
	public string GetString(int id) => T.String(id);
	public Color GetColor(int id) => new(T.Color(id));
	public float GetDimension(int id) => T.Dimension(id, DisplayMetrics.Density);
	// Checks the color exists; colors are not drawn.
	public ColorStateList GetColorStateList(int id) { T.Color(id); return new(); }
	/// <summary>
	/// Any id gives a blank drawable here, and no id is checked; Android throws NotFoundException
	/// for an id it lacks.
	/// </summary>
	public Drawable GetDrawable(int id) => new();
}

public class ColorStateList : Java.Lang.Object { }

public class AssetManager : Java.Lang.Object
{
	public Stream Open(string fileName) => Device.Current.App.GetManifestResourceStream("Assets/" + fileName) ?? throw new Java.IO.IOException(fileName);
}
