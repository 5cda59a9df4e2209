/*
 * Halves a double toward the target and doubles it back, so 64 displays as 32. A non-double value
 * returns Binding.DoNothing and leaves the binding untouched.
 */
using System.Globalization;
using System.Windows.Data;

namespace JIconMaker.ValueConverters;

public class HalfConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not double n)
            return Binding.DoNothing;
        return n / 2.0;
    }
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not double n)
            return Binding.DoNothing;
        return n * 2.0;
    }
}
