using System.Globalization;
using System.Windows.Data;

namespace JIconMaker.ValueConverters;

internal class ExportTypeConverter : IValueConverter
{
    /// <summary>
    /// Checks a radio button whose parameter is the ExportType member name.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => value.ToString() == parameter.ToString();

    /// <summary>
    /// Only a checked button with a valid member name yields that member. Anything else yields
    /// default(ExportType).
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => value is bool b && b && Enum.TryParse(parameter.ToString(), out ExportType t) ? t : default;
}
