/*
 * Maps a layer object to a glyph string for its kind, taken from the application resources
 * BackgroundIcon, BlockIcon and TextIcon. Any other value shows a single full-width space.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using JIconMaker.ViewModels;

namespace JIconMaker.ValueConverters;

internal class LayerTypeConverter : IValueConverter
{
    /// <summary>
    /// These static fields resolve when the type initializes, so Application.Current must already
    /// hold the three keys. A missing key makes FindResource throw at that point.
    /// </summary>
    private static readonly string BG = (string)Application.Current.FindResource("BackgroundIcon");
    private static readonly string BK = (string)Application.Current.FindResource("BlockIcon");
    private static readonly string TXT = (string)Application.Current.FindResource("TextIcon");
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value switch
        {
            BackgroundLayer => BG,
            BlockLayer => BK,
            TextLayer => TXT,
            _ => "　",
        };
    }
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
