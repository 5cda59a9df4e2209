/*
 * Acts as the JSON base for layer settings, where the "$" property holds 0, 1 or 2 to pick the
 * background, block or text form. Casts between layers and settings dispatch on the runtime type
 * and throw for any other type.
 */
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Media;
using JIconMaker.ViewModels;

namespace JIconMaker.Settings;

[JsonPolymorphic(TypeDiscriminatorPropertyName = "$")]
[JsonDerivedType(typeof(BackgroundSetting), 0)]
[JsonDerivedType(typeof(BlockSetting), 1)]
[JsonDerivedType(typeof(TextSetting), 2)]
class LayerSetting
{
    public string Name { get; set; } = string.Empty;
    public Point Position { get; set; }
    /// <summary>
    /// Colors are stored as text: B2S writes the color's string form, and S2B parses any name or
    /// hex string that ColorConverter accepts, such as this default.
    /// </summary>
    public string Color { get; set; } = "Transparent";

    public static explicit operator LayerSetting(Layer layer)
        => layer is BackgroundLayer b ? (BackgroundSetting)b
        : layer is BlockLayer r ? (BlockSetting)r
        : layer is TextLayer t ? (TextSetting)t
        : throw new ArgumentException("Unknown type", nameof(layer));

    public static explicit operator Layer(LayerSetting setting)
        => setting is BackgroundSetting b ? (BackgroundLayer)b
        : setting is BlockSetting r ? (BlockLayer)r
        : setting is TextSetting t ? (TextLayer)t
        : throw new ArgumentException("Unknown type", nameof(setting));

    protected static string B2S(SolidColorBrush b) => b.Color.ToString();
    protected static SolidColorBrush S2B(string s)
        => new((Color)ColorConverter.ConvertFromString(s));
}
