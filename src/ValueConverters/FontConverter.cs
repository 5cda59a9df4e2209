/*
 * Joins a font face and size from a multi-binding into a label such as "Arial 36pt". Null or fewer
 * than two values throw, extra values are ignored, and converting back is not supported.
 */
using System.Globalization;
using System.Windows.Data;

namespace JIconMaker.ValueConverters;

internal class FontConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is null || values.Length < 2)
            throw new ArgumentException("Values length must >= 2.", nameof(values));
        object face = values[0], size = values[1];
        return $"{face} {size}pt";
    }
    public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
