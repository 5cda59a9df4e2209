/*
 * Gives the lowest allowed text position as minus twice the bound size, so 256 gives -512. A
 * non-double value falls back to 1000, which gives -2000.
 */
using System.Globalization;
using System.Windows.Data;

namespace JIconMaker.ValueConverters;

internal class TextPositionMinimumConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        double sz = value is double n ? n : 1000;
        return sz * -2;
    }
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
