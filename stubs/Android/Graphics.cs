// Stands in for Android.Graphics and Android.Graphics.Drawables: sizes from PNG/JPEG headers, no pixels drawn.
using System;
using System.IO;
using System.IO.Compression;
using Android.Content.Res;

namespace Android.Graphics
{
    public partial struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public static Color Transparent => new Color(0);
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static implicit operator int(Color c) => c.argb;
        public static implicit operator Color(int argb) => new Color(argb);
        public override string ToString() => "#" + ((uint)argb).ToString("X8");
    }

    public sealed partial class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            readonly string name; Mode(string n) { name = n; }
            public static Mode SrcAtop { get; } = new Mode("SRC_ATOP");
            public override string ToString() => name;
        }
    }

    /// <summary>A bitmap of a size; keeps the bytes it was decoded from.</summary>
    public sealed partial class Bitmap : Java.Lang.Object
    {
        public enum CompressFormat { Jpeg, Png, Webp }
        internal byte[] source; internal string sourceFormat;
        internal Bitmap(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }

        /// <summary>Writes the original bytes if unchanged, else a blank PNG of this size.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (source != null && sourceFormat == (format == CompressFormat.Png ? "png" : "jpeg")) { stream.Write(source, 0, source.Length); return true; }
            if (format != CompressFormat.Png) return false;
            WritePng(stream, Width, Height);
            return true;
        }

        static void WritePng(Stream s, int w, int h)
        {
            void Chunk(string type, byte[] data)
            {
                var t = System.Text.Encoding.ASCII.GetBytes(type);
                Be(s, (uint)data.Length); s.Write(t); s.Write(data);
                uint crc = Crc(Crc(0xFFFFFFFF, t), data) ^ 0xFFFFFFFF;
                Be(s, crc);
            }
            s.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream();
            Be(ihdr, (uint)w); Be(ihdr, (uint)h); ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk("IHDR", ihdr.ToArray());
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * 4];
                for (int y = 0; y < h; y++) z.Write(row);
            }
            Chunk("IDAT", raw.ToArray());
            Chunk("IEND", Array.Empty<byte>());
        }
        static void Be(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static uint[] table;
        static uint Crc(uint c, byte[] data)
        {
            if (table == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++) { uint x = n; for (int k = 0; k < 8; k++) x = (x & 1) != 0 ? 0xEDB88320 ^ (x >> 1) : x >> 1; t[n] = x; }
                table = t;
            }
            foreach (var b in data) c = table[(c ^ b) & 0xFF] ^ (c >> 8);
            return c;
        }
    }

    /// <summary>Decodes width and height from PNG or JPEG headers; null when the bytes are no image.</summary>
    public static partial class BitmapFactory
    {
        public static Bitmap DecodeStream(Stream stream)
        {
            if (stream == null) return null;
            var ms = new MemoryStream(); stream.CopyTo(ms);
            return DecodeByteArray(ms.ToArray(), 0, (int)ms.Length);
        }
        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? DecodeByteArray(File.ReadAllBytes(pathName), 0, (int)new FileInfo(pathName).Length) : null;
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var b = new byte[length]; Array.Copy(data, offset, b, 0, length);
            int U16(int i) => b[i] << 8 | b[i + 1];
            if (length >= 24 && b[0] == 137 && b[1] == 80 && b[2] == 78 && b[3] == 71)
                return new Bitmap(U16(16) << 16 | U16(18), U16(20) << 16 | U16(22)) { source = b, sourceFormat = "png" };
            if (length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < length && b[i] == 0xFF)
                {
                    int marker = b[i + 1], len = U16(i + 2);
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return new Bitmap(U16(i + 7), U16(i + 5)) { source = b, sourceFormat = "jpeg" };
                    i += 2 + len;
                }
            }
            return null;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public partial class Drawable : Java.Lang.Object
    {
        internal int resourceId;
        internal ColorFilterInfo filter;
        internal sealed class ColorFilterInfo { public Color color; public PorterDuff.Mode mode; }
        internal static Drawable FromResource(int id) => new Drawable { resourceId = id };
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => filter = new ColorFilterInfo { color = color, mode = mode };
    }
    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }
    public partial class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
    }
}

namespace Android.Media
{
    public static partial class ThumbnailUtils
    {
        public static Android.Graphics.Bitmap ExtractThumbnail(Android.Graphics.Bitmap source, int width, int height) => source == null ? null : new Android.Graphics.Bitmap(width, height);
    }
}
