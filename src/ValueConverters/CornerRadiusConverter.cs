/*
 * Scales a percentage to a corner radius as parameter times value divided by 100, so parameter 64
 * with value 25 gives 16. Both must box doubles, and converting back is not supported.
 */
using System.Globalization;
using System.Windows.Data;

namespace JIconMaker.ValueConverters;

internal class CornerRadiusConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (double)parameter * (double)value / 100.0;
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
