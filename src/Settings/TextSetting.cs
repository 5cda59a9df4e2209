/*
 * Converts a text layer between its view model and its saved form. Position is split into X and Y,
 * and the font family is kept by its source name. Style and weight are stored as their ToString
 * names and parsed back by shared WPF converters.
 */
using JIconMaker.ViewModels;
using System.Windows;
using System.Windows.Media;

namespace JIconMaker.Settings;

internal class TextSetting : LayerSetting
{
    public string Text { get; set; } = string.Empty;
    public string Font { get; set; } = string.Empty;
    public double FontSize { get; set; }
    public string FontWeight { get; set; } = string.Empty;
    public string FontStyle { get; set; } = string.Empty;

    public static explicit operator TextSetting(TextLayer o)
    {
        return new()
        {
            Name = o.LayerName,
            Color = B2S(o.Brush),
            Position = new Point(o.X, o.Y),
            Font = o.TextFont.Source,
            FontSize = o.TextSize,
            Text = o.Text,
            FontStyle = o.TextStyle.ToString() ,
            FontWeight = o.TextWeight.ToString()
        };
    }

    public static explicit operator TextLayer(TextSetting s)
    {
        return new()
        {
            LayerName = s.Name,
            Brush = S2B(s.Color),
            X = s.Position.X,
            Y = s.Position.Y,
            Text = s.Text,
            TextFont = new FontFamily(s.Font),
            TextSize = s.FontSize,
            TextStyle = S2FS(s.FontStyle),
            TextWeight = S2FW(s.FontWeight),
        };
    }

    private static readonly FontStyleConverter FS = new();
    /// <summary>
    /// Falls back to the default FontStyle when the converter returns null or throws on an unknown
    /// or empty name.
    /// </summary>
    private static FontStyle S2FS(string style)
    {
        try
        {
            return (FontStyle)(FS.ConvertFromString(style) ?? default(FontStyle));
        }
        catch { return default(FontStyle); }
    }

    private static readonly FontWeightConverter FW = new();
    /// <summary>
    /// Same fallback for weights: an unparsable name gives default(FontWeight) instead of an
    /// exception.
    /// </summary>
    private static FontWeight S2FW(string weight)
    {
        try
        {
            return (FontWeight)(FW.ConvertFromString(weight) ?? default(FontWeight));
        }
        catch { return default(FontWeight); }
    }
}
