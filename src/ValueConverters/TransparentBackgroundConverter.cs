/*
 * Turns true into one shared brush from BrushExtension.CreateTransparentBrush and false into null.
 * The brush is created once when the type initializes, and non-bool input also yields null.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace JIconMaker.ValueConverters;

internal class TransparentBackgroundConverter : IValueConverter
{
    private static readonly Brush BG = BrushExtension.CreateTransparentBrush();
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not bool b)
            return null;
        return b ? BG : null;
    }
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
