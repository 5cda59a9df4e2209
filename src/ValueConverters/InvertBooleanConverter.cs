/*
 * Negates a bool in both directions so a two-way binding stays consistent. Any non-bool value,
 * including null, converts to null instead of throwing.
 */
using System.Globalization;
using System.Windows.Data;

namespace JIconMaker.ValueConverters;

internal class InvertBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool b)
        {
            return !b;
        }
        return null;
    }
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool b)
        {
            return !b;
        }
        return null;
    }
}
