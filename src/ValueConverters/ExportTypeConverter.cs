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
    /// Only a checked button with a valid member name yields that member. Anything else leaves the
    /// mode as it is, so the button being unchecked does not overwrite the new choice.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => value is bool b && b && Enum.TryParse(parameter.ToString(), out ExportType t) ? t : Binding.DoNothing;
}
