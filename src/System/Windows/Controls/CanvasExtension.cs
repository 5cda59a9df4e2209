/*
 * Exports a Canvas as a square image: the canvas is laid out at its desired size, its width is
 * taken as the side length, and a VisualBrush of it is drawn into a scaled DrawingVisual and
 * rendered to a size×size bitmap. SaveToBitmap encodes one bitmap as PNG, BMP or JPEG; SaveToIcon
 * renders a PNG per requested size and packs them into an ICO file.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JIconMaker;

namespace System.Windows.Controls;

internal static class CanvasExtension
{
	private static readonly Size INF = new(double.PositiveInfinity, double.PositiveInfinity);
	
	#region Helpers
	
	public static void ReLayout(this Canvas c)
	{
		// Measuring against unlimited space lets the canvas report its own desired size, which is
		// then used to arrange it before ActualWidth is read.
		c.Measure(INF);
		c.Arrange(new Rect(c.DesiredSize));
		c.UpdateLayout();
	}

	private static double EnsureContent(this Canvas c)
	{
		c.ReLayout();
		double w = c.ActualWidth, h = c.ActualHeight;
		if (w == 0 || h == 0) throw new InvalidOperationException("No content in canvas");
		// Only the width is returned, as the side of the square; the height matters just for the
		// empty check.
		return w;
	}
	#endregion

	#region Save
	
	public static bool SaveToBitmap(this Canvas c, string file, BitmapType type, 
		int size = 0, int quality = 75, Color? background = null)
	{
		if (type == BitmapType.Ico) return false;
		var encoder = CreateEncoder(type);
		if (encoder == null) return false;

		if (encoder is JpegBitmapEncoder jpegEncoder)
		{
			if (quality <= 0) quality = 1;
			else if (quality > 100) quality = 100;
			jpegEncoder.QualityLevel = quality;
		}

		// PNG keeps transparency with no background; other formats get the given color or white.
		var bmp = c.RenderBitmap(size, type == BitmapType.Png ? null : background ?? Colors.White);
		using var stream = new FileStream(file, FileMode.Create);
		bmp.Write(encoder, stream);
		return true;
	}

	private static RenderTargetBitmap RenderBitmap(this Canvas c, int size, Color? bg = null)
	{
		var s = c.EnsureContent();
		// Example: a 200-unit-wide canvas rendered at size 64 gives scale 0.32.
		var scale = size / s;
		var renderTarget = new RenderTargetBitmap(size, size, 96, 96, PixelFormats.Pbgra32);
		var visual = c.CreateVisual(s, scale, bg);
		renderTarget.Render(visual);
		return renderTarget;
	}
	
	private static DrawingVisual CreateVisual(this Canvas c, double size, double scale = 1, Color? bg = null)
	{
		var visual = new DrawingVisual();
		using var drawingContext = visual.RenderOpen();
		// The transform is pushed first so the background and the canvas brush, sized in canvas
		// units, are scaled to the target pixels; the background goes first so content lies on
		// top.
		drawingContext.PushTransform(new ScaleTransform(scale, scale));
		if (bg != null) drawingContext.DrawRectangle(new SolidColorBrush(bg.Value), null, new Rect(0, 0, size, size));
		var visualBrush = new VisualBrush(c);
		drawingContext.DrawRectangle(visualBrush, null, new Rect(new Point(0, 0), new Size(size, size)));
		return visual;
	}

	private static BitmapEncoder? CreateEncoder(BitmapType type)
	{
		return type switch
		{
			BitmapType.Png => new PngBitmapEncoder(),
			BitmapType.Bmp => new BmpBitmapEncoder(),
			BitmapType.Jpg => new JpegBitmapEncoder(),
			_ => new PngBitmapEncoder()
		};
	}
	
	public static bool SaveToIcon(this Canvas c, string file, [NotNull] List<int> sizes)
	{
		if (sizes == null || sizes.Count == 0) return false;
		List<byte[]> data = [];
		foreach (var size in sizes)
		{
			var bmp = c.RenderBitmap(size);
			using var stream = new MemoryStream();
			bmp.Write(new PngBitmapEncoder(), stream);
			data.Add(stream.ToArray());
		}
		using var fs = new FileStream(file, FileMode.Create);
		WriteIcon(fs, sizes, data);
		return true;
	}
	
	private static void WriteIcon(Stream stream, List<int> sizes, List<byte[]> data)
	{
		if (sizes.Count != data.Count) throw new ArgumentException("Data count must equal to sizes count.", nameof(data));
		using var b = new BinaryWriter(stream);
		b.Write((ushort)0); // ICONDIR: reserved
		b.Write((ushort)1); // ICONDIR: type
		b.Write((ushort)data.Count); // ICONDIR: image count
		// ICONDIR takes 6 bytes and each ICONDIRENTRY 16, so with 3 images the first image data
		// starts at byte 54.
		int offset = 6 + 16 * data.Count;
		for (int i = 0; i < data.Count; i++)
		{
			var current = data[i];
			var size = sizes[i];
			// ICONDIRENTRY
			b.Write((byte)(size >= 256 ? 0 : size)); // width
			b.Write((byte)(size >= 256 ? 0 : size)); // height
			b.Write((byte)0); // color count
			b.Write((byte)0); // reserved
			b.Write((ushort)1); // color planes
			b.Write((ushort)32); // bits per pixel
			b.Write(current.Length); // image data size
			b.Write(offset);
			// Offsets accumulate in list order, matching the order the image bytes are written
			// below.
			offset += current.Length;
		}
		foreach (var bytes in data) b.Write(bytes);
	}
	#endregion
}
