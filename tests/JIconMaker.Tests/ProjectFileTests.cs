/*
 * Checks reading and writing of .jco project files: a full save and load round trip, conversion of
 * the older single-object layout into layers, and rejection of files that cannot be used.
 * Icon.Save reports success as a bool, and Icon.Load returns null instead of an icon when the file
 * is missing, broken or of an unsupported format. A loaded icon takes its Name from the file name
 * and starts with IsDirty false.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using JIconMaker.ViewModels;
using Xunit;

namespace JIconMaker.Tests;

public class ProjectFileTests
{
    [Fact]
    public void SaveThenOpen_GivesBackLayersAndExportSettings() => Ui.Run(() =>
    {
        string file = Path.Combine(Ui.NewFolder(), "logo.jco");
        Icon icon = new();
        icon.Background.Brush = new(Color.FromRgb(0x12, 0x34, 0x56));
        icon.Background.CornerRadius = 30;
        var block = (BlockLayer)icon.Layers[icon.CreateLayer("block")];
        block.Brush = new(Colors.Red);
        block[3] = true;
        // Cell 99 is the last cell of the default 10×10 grid, so the round trip covers both ends
        // of the block data.
        block[99] = true;
        var text = (TextLayer)icon.Layers[icon.CreateLayer("text")];
        text.Text = "Ab";
        text.X = 10.5;
        text.Y = -20;
        text.TextFont = new("Tahoma");
        text.TextSize = 48;
        text.TextWeight = FontWeights.Bold;
        text.TextStyle = FontStyles.Italic;
        icon.ExportMode = ExportType.Icon;
        icon.Icon256 = false;
        // The default 16, 32 and 48 sizes plus 24, without 256, should load back as [16, 24, 32,
        // 48], sorted.
        icon.Icon24 = true;
        icon.SeparatedIconFiles = true;
        icon.ExportJpg = true;
        icon.BitmapSize = 64;
        icon.JpegQuality = 90;
        icon.VectorSize = 512;
        icon.Icon8Bit = true;
        // This leaves 8-bit as the only colour depth, and the fourth assertion below checks it.
        icon.Icon32Bit = false;

        Assert.True(Icon.Save(file, icon));
        Icon? loaded = Icon.Load(file);

        Assert.NotNull(loaded);
        // The name comes from the file name without its extension.
        Assert.Equal("logo", loaded.Name);
        Assert.False(loaded.IsDirty);
        Assert.Equal(3, loaded.Layers.Count);
        Assert.Equal(Color.FromRgb(0x12, 0x34, 0x56), loaded.Background.Brush.Color);
        Assert.Equal(30, loaded.Background.CornerRadius);
        var b = Assert.IsType<BlockLayer>(loaded.Layers[1]);
        Assert.Equal(Colors.Red, b.Brush.Color);
        Assert.Equal(10, b.BlockCount);
        Assert.Equal([3, 99], Enumerable.Range(0, 100).Where(i => b[i]));
        var t = Assert.IsType<TextLayer>(loaded.Layers[2]);
        Assert.Equal(("Ab", 10.5, -20.0, "Tahoma", 48.0), (t.Text, t.X, t.Y, t.TextFont.Source, t.TextSize));
        Assert.Equal(FontWeights.Bold, t.TextWeight);
        Assert.Equal(FontStyles.Italic, t.TextStyle);
        Assert.Equal(ExportType.Icon, loaded.ExportMode);
        Assert.Equal([16, 24, 32, 48], Settings.Setting.CollectIconSize(loaded));
        Assert.True(loaded.SeparatedIconFiles);
        // ExportPng was never set here, so true shows that its default is kept through the save.
        Assert.Equal((false, true, true), (loaded.ExportBmp, loaded.ExportJpg, loaded.ExportPng));
        Assert.Equal((64, 90, 512), (loaded.BitmapSize, loaded.JpegQuality, loaded.VectorSize));
        Assert.Equal((false, true, false, false), (loaded.Icon4Bit, loaded.Icon8Bit, loaded.Icon24Bit, loaded.Icon32Bit));
    });

    [Fact]
    public void Open_Layout10_IsConvertedIntoBackgroundBlockAndTextLayers() => Ui.Run(() =>
    {
        // This layout has one object per part rather than a Layers array, and Load is expected to
        // turn it into three layers.
        string file = Path.Combine(Ui.NewFolder(), "old.jco");
        // Colours are ARGB packed into an int: -15654349 is 0xFF112233. The block data is a 2×2
        // grid with cells 0 and 3 set.
        File.WriteAllText(file, """
            {"Format":"1.0",
             "Background":{"Color":-15654349,"CornerRadius":20},
             "Block":{"Color":-12298906,"Data":"0000000409"},
             "Text":{"Color":-1,"Text":"Old","Font":"Tahoma","FontSize":24,"Position":{"X":5,"Y":6}},
             "Export":{"Mode":3,"IconSize":[16],"BitmapType":1,"BitmapSize":128,"JpegQuality":80}}
            """);

        Icon? icon = Icon.Load(file);

        Assert.NotNull(icon);
        Assert.Equal(["Background", "Block", "Text"], icon.Layers.Select(l => l.LayerName));
        Assert.Equal(Color.FromRgb(0x11, 0x22, 0x33), icon.Background.Brush.Color);
        Assert.Equal(20, icon.Background.CornerRadius);
        var b = Assert.IsType<BlockLayer>(icon.Layers[1]);
        Assert.Equal(Color.FromRgb(0x44, 0x55, 0x66), b.Brush.Color);
        Assert.Equal(2, b.BlockCount);
        Assert.Equal((true, false, false, true), (b[0], b[1], b[2], b[3]));
        var t = Assert.IsType<TextLayer>(icon.Layers[2]);
        Assert.Equal(("Old", "Tahoma", 24.0, 5.0, 6.0), (t.Text, t.TextFont.Source, t.TextSize, t.X, t.Y));
        // Color -1 has every bit set, which is opaque white.
        Assert.Equal(Colors.White, t.Brush.Color);
        // The numeric Mode 3 of this layout is expected to open as Vector, and BitmapType 1 as
        // BMP.
        Assert.Equal(ExportType.Vector, icon.ExportMode);
        Assert.Equal((true, 128), (icon.ExportBmp, icon.BitmapSize));
    });

    [Fact]
    public void Open_MissingBrokenOrNewerFile_GivesNoIcon() => Ui.Run(() =>
    {
        string dir = Ui.NewFolder();
        string broken = Path.Combine(dir, "broken.jco"), newer = Path.Combine(dir, "newer.jco");
        File.WriteAllText(broken, "{\"Format\":");
        // This file is well-formed, so only its Format value of 1.2 can be the reason it is
        // rejected.
        File.WriteAllText(newer, """{"Format":"1.2","Layers":[{"$":0,"Name":"Background","Color":"Red"}]}""");

        // All three cases must give null rather than throwing.
        Assert.Null(Icon.Load(Path.Combine(dir, "missing.jco")));
        Assert.Null(Icon.Load(broken));
        Assert.Null(Icon.Load(newer));
    });
}
