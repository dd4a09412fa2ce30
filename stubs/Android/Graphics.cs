// Stands in for Android.Graphics and Android.Graphics.Drawables: sizes from PNG/JPEG headers, no pixels drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace Android.Graphics;

public struct Color
{
	readonly int argb;
	public Color(int argb) { this.argb = argb; }
	public static Color Transparent => new(0);
	public static Color White => new(-1);
	public static implicit operator int(Color c) => c.argb;
}

public sealed class PorterDuff : Java.Lang.Object
{
	public sealed class Mode : Java.Lang.Object { public static Mode SrcAtop { get; } = new(); }
}

public enum TypefaceStyle { Bold = 1 }
public class Typeface : Java.Lang.Object
{
	// As Android: a missing font asset cannot make a typeface.
	public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path) { using (mgr.Open(path)) return new(); }
}

// A bitmap of a size; keeps the PNG bytes it was decoded from.
public sealed class Bitmap : Java.Lang.Object
{
	public enum CompressFormat { Png = 1 }
	internal byte[] png;
	internal Bitmap(int width, int height) { Width = width; Height = height; }
	public int Width { get; }
	public int Height { get; }

	// Writes the original PNG bytes, else a blank PNG of this size.
	public bool Compress(CompressFormat format, int quality, Stream stream)
	{
		if (png != null) stream.Write(png); else WritePng(stream, Width, Height);
		return true;
	}

	static void WritePng(Stream s, int w, int h)
	{
		void Chunk(string type, byte[] data)
		{
			var t = System.Text.Encoding.ASCII.GetBytes(type);
			Be(s, (uint)data.Length); s.Write(t); s.Write(data);
			Be(s, ~Crc(Crc(~0u, t), data));
		}
		s.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		var ihdr = new MemoryStream();
		Be(ihdr, (uint)w); Be(ihdr, (uint)h); ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });
		Chunk("IHDR", ihdr.ToArray());
		var raw = new MemoryStream();
		using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			for (int y = 0; y < h; y++) z.Write(new byte[1 + w * 4]);
		Chunk("IDAT", raw.ToArray());
		Chunk("IEND", Array.Empty<byte>());
	}
	static void Be(Stream s, uint v) { for (int i = 24; i >= 0; i -= 8) s.WriteByte((byte)(v >> i)); }
	static uint Crc(uint c, byte[] data)
	{
		foreach (var b in data) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
		return c;
	}
}

// Decodes width and height from PNG or JPEG headers; null when the bytes are no image.
public static class BitmapFactory
{
	public static Bitmap DecodeStream(Stream stream)
	{
		if (stream == null) return null;
		var ms = new MemoryStream(); stream.CopyTo(ms);
		return DecodeByteArray(ms.ToArray(), 0, (int)ms.Length);
	}
	public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
	{
		var b = data[offset..(offset + length)];
		int U16(int i) => b[i] << 8 | b[i + 1];
		if (length >= 24 && b[0] == 137 && b[1] == 80 && b[2] == 78 && b[3] == 71)
			return new Bitmap(U16(16) << 16 | U16(18), U16(20) << 16 | U16(22)) { png = b };
		if (length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
			for (int i = 2; i + 9 < length && b[i] == 0xFF; i += 2 + U16(i + 2))
				if (b[i + 1] is >= 0xC0 and <= 0xCF and not 0xC4 and not 0xC8 and not 0xCC) return new Bitmap(U16(i + 7), U16(i + 5));
		return null;
	}
}
