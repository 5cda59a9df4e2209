/*
 * Builds the window title from a file name and a modified flag, followed by the assembly name and
 * version that the static constructor computes once. A modified unnamed icon shows "*<Untitled> -
 * " plus that suffix. Fewer than two values or wrong value types give null.
 */
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace JIconMaker.ValueConverters;

internal class TitleConverter : IMultiValueConverter
{
    private static readonly string VER;
    static TitleConverter()
    {
        AssemblyName asmName = Assembly.GetExecutingAssembly().GetName();
        VER = $"{asmName.Name} v{asmName.Version}";
    }
    public object? Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values.Length >= 2)
            if (values[0] is string name)
                if (values[1] is bool mod)
                    return (mod ? "*" : "") + (string.IsNullOrEmpty(name) ? "<Untitled>" : name) + " - " + VER;
        return null;
    }
    public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
