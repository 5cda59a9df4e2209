namespace System.Windows.Media;

internal static class BrushExtension
{
	/// <summary>
	/// A grey and white checkerboard of 8-unit squares, the usual sign of transparent pixels. The
	/// brush is frozen so it can be shared.
	/// </summary>
	public static Brush CreateTransparentBrush()
	{
		var squares = new GeometryGroup();
		squares.Children.Add(new RectangleGeometry(new Rect(0, 0, 8, 8)));
		squares.Children.Add(new RectangleGeometry(new Rect(8, 8, 8, 8)));
		var drawing = new DrawingGroup();
		drawing.Children.Add(new GeometryDrawing(Brushes.White, null, new RectangleGeometry(new Rect(0, 0, 16, 16))));
		drawing.Children.Add(new GeometryDrawing(Brushes.LightGray, null, squares));
		var brush = new DrawingBrush(drawing)
		{
			TileMode = TileMode.Tile,
			Viewport = new Rect(0, 0, 16, 16),
			ViewportUnits = BrushMappingMode.Absolute,
		};
		brush.Freeze();
		return brush;
	}
}
