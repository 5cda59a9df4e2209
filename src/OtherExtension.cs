/*
 * Small helpers: copying a bool array, listing the generated containers of an ItemsControl's
 * items, turning a brush into an SVG fill value, and encoding a rendered bitmap into a stream as
 * one frame.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace JIconMaker;

internal static class OtherExtension
{
	public static bool[] Duplicate(this bool[] array)
	{
		var b = new bool[array.Length];
		Array.Copy(array, b, b.Length);
		return b;
	}

	public static IEnumerable<UIElement> GetElements(this ItemsControl ic)
	{
		foreach (var i in ic.Items)
			yield return (UIElement)ic.ItemContainerGenerator.ContainerFromItem(i);
	}

	public static string ToSvgColor([NotNull] this Brush brush)
	{
		if (brush is SolidColorBrush scb)
		{
			var c = scb.Color;
			// Alpha is dropped, so half-transparent red gives "#FF0000"; any non-solid brush
			// becomes "none".
			return $"#{c.R:X2}{c.G:X2}{c.B:X2}";
		}
		return "none";
	}
	
	public static void Write(this RenderTargetBitmap b, [NotNull] BitmapEncoder encoder, Stream stream)
	{
		encoder.Frames.Add(BitmapFrame.Create(b));
		encoder.Save(stream);
	}
}
