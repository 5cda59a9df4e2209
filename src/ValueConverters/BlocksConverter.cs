using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace JIconMaker.ValueConverters;

internal class BlocksConverter : IMultiValueConverter
{
    /// <summary>
    /// Expects Blocks then BlockCount, with the canvas size as parameter, and gives one square per
    /// set cell in row-major order, e.g. 256 / 10 gives 25.6-unit squares. BlockLayer raises the
    /// BlockCount change before Blocks takes the new length; until then nothing is drawn.
    /// </summary>
    public object? Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values.Length < 2 || values[0] is not BitArray blocks || values[1] is not int count
            || blocks.Length != count * count || parameter is not double canvasSize)
            return null;
        double size = canvasSize / count;
        GeometryGroup cells = new();
        for (int i = 0; i < blocks.Length; i++)
            if (blocks[i])
                cells.Children.Add(new RectangleGeometry(new Rect(i % count * size, i / count * size, size, size)));
        return cells;
    }
    public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
