/*
 * Reads a settings file saved in the older 1.0 layout and rebuilds it as a current Setting with
 * three named layers. In that layout, background, block and text were fixed sections with integer
 * colours. Load deserializes into the nested classes and checks the format tag. It then maps each
 * section to its layer type, turning each packed colour into a colour string through I2S.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Windows;

namespace JIconMaker.Settings.CompatibilityHelpers;

internal class V1_0
{
    public Version? Format { get; set; }

    public BackgroundV1_0 Background { get; set; } = null!;
    public BlockV1_0 Block { get; set; } = null!;
    public TextV1_0 Text { get; set; } = null!;

    public ExportSetting? Export { get; set; }

    public static Setting? Load(string file)
    {
        if (!File.Exists(file)) return null;

        V1_0? s = JsonSerializer.Deserialize<V1_0>(File.ReadAllText(file));
        if (s == null) return null;
        // Only an exact "1.0" passes; a version written as 1.0.0 prints as "1.0.0" and is
        // rejected.
        if (s.Format?.ToString() != "1.0") return null;

        // Format is left unset, so the rebuilt setting takes the current format version.
        return new()
        {
            Export = s.Export,
            Layers = [
            new BackgroundSetting()
            {
                Name = "Background",
                Color = I2S(s.Background.Color),
                CornerRadius = s.Background.CornerRadius,
            },
            new BlockSetting()
            {
                Name = "Block",
                Color = I2S(s.Block.Color),
                Data = s.Block.Data
            },
            new TextSetting()
            {
                Name = "Text",
                Color = I2S(s.Text.Color),
                Font = s.Text.Font,
                FontSize = s.Text.FontSize,
                Position = s.Text.Position,
                Text = s.Text.Text
            }]
        };
    }

    internal class BackgroundV1_0
    {
        public int Color { get; set; }
        public double CornerRadius { get; set; }
    }

    internal class BlockV1_0
    {
        public int Color { get; set; }
        public string Data { get; set; } = null!;
    }

    internal class TextV1_0
    {
        public int Color { get; set; }
        public string Text { get; set; } = string.Empty;
        public string Font { get; set; } = "Arial";
        public double FontSize { get; set; }
        public Point Position { get; set; }
    }

    private static string I2S(object o)
    {
        if (o is not int argb) return "White";

        // On a little-endian machine bytes[3] is the top byte, so 0xFF336699 yields alpha FF, red
        // 33, green 66, blue 99 and the string #FF336699.
        byte[] bytes = BitConverter.GetBytes(argb);
        return System.Windows.Media.Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]).ToString();
    }
}
