// Stands in for Android.Content.Res (Resources, ColorStateList, DisplayMetrics access) as the app calls it.
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidStandIn;
using AndroidStandIn.Resources;

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        public class NotFoundException : Java.Lang.Exception { public NotFoundException(string m) : base(m) { } }
        internal Resources() { }
        static Resources system;
        public static Resources System => system ??= new Resources();
        Table T => Device.Current.Res;
        static DisplayMetrics metrics;
        public DisplayMetrics DisplayMetrics => metrics ??= new DisplayMetrics();
        public string GetString(int id) => T.String(id);
        public string GetString(int id, params Java.Lang.Object[] args) => Java.Lang.String.Format(T.String(id), args);
        public Color GetColor(int id) => new Color(T.Color(id));
        public Color GetColor(int id, Theme theme) => GetColor(id);
        public float GetDimension(int id) => T.Dimension(id, DisplayMetrics.Density);
        public ColorStateList GetColorStateList(int id) => new ColorStateList(T.Color(id));
        public Drawable GetDrawable(int id) => Drawable.FromResource(id);
        public Drawable GetDrawable(int id, Theme theme) => Drawable.FromResource(id);
        public sealed class Theme : Java.Lang.Object { }
    }

    public partial class ColorStateList : Java.Lang.Object
    {
        internal ColorStateList(int color) { this.color = color; }
        internal readonly int color;
    }
}

namespace Android.Util
{
    public partial class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2f;
        public int DensityDpi { get; set; } = 320;
        public int WidthPixels { get; set; } = 720;
        public int HeightPixels { get; set; } = 1280;
    }
}

