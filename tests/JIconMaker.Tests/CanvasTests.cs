/*
 * Renders a sample icon through the main window and checks its title, PNG, ICO and SVG output down
 * to single pixels, header bytes and attribute strings. Every test runs inside Ui.Run and gets its
 * window and icon from Ui.Window, so the window and the icon it edits share one state. Sample
 * builds the same background, block and text layers for each export test, and Ui.Export starts the
 * named export with a file prefix and returns the paths it wrote.
 */
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JIconMaker.Uis;
using JIconMaker.ViewModels;
using Xunit;

namespace JIconMaker.Tests;

public class CanvasTests
{
    /// <summary>
    /// Its hex form 2040C0 is what the SVG test expects as the background fill.
    /// </summary>
    private static readonly Color BLUE = Color.FromRgb(0x20, 0x40, 0xC0);

    /// <summary>
    /// A blue background rounded by 64; on the 10×10 grid, red cells in the top-left corner and at
    /// row 2, column 5 (canvas 128–153.6 by 51.2–76.8); a yellow "Hi" at 20, 180.
    /// </summary>
    private static MainWindow Sample(out Icon icon)
    {
        MainWindow window = Ui.Window(out icon);
        icon.Background.Brush = new(BLUE);
        icon.Background.CornerRadius = 64;
        var block = (BlockLayer)icon.Layers[icon.CreateLayer("block")];
        block.Brush = new(Colors.Red);
        // Cells are indexed row-major on the 10×10 grid, so 25 is row 2, column 5, and 0 is the
        // top-left cell.
        block[0] = block[25] = true;
        var text = (TextLayer)icon.Layers[icon.CreateLayer("text")];
        text.Text = "Hi";
        text.Brush = new(Colors.Yellow);
        text.X = 20;
        text.Y = 180;
        return window;
    }

    private static Color Pixel(BitmapSource bitmap, int x, int y)
    {
        var bgra = new byte[4];
        // Converting to Bgra32 first fixes the byte order as blue, green, red, alpha for any
        // source format, and the stride is 4 because only one pixel is copied.
        new FormatConvertedBitmap(bitmap, PixelFormats.Bgra32, null, 0).CopyPixels(new Int32Rect(x, y, 1, 1), bgra, 4, 0);
        return Color.FromArgb(bgra[3], bgra[2], bgra[1], bgra[0]);
    }

    [Fact]
    public void Start_SelectsTheBackground_AndTheTitleFollowsNameAndChanges() => Ui.Run(() =>
    {
        MainWindow window = Ui.Window(out Icon icon);

        Assert.Equal(0, window.layers.SelectedIndex);
        Assert.Equal(Visibility.Visible, window.backgroundPanel.Visibility);
        Assert.StartsWith("<Untitled> - JIconMaker v", window.Title);
        icon.Background.CornerRadius = 20;
        // Any edit marks the icon dirty, and the title is expected to gain a leading asterisk.
        Assert.StartsWith("*<Untitled> - ", window.Title);
        Assert.True(Icon.Save(Path.Combine(Ui.NewFolder(), "logo.jco"), icon));
        // With the flag cleared, the title is expected to show the saved file's name without its
        // extension and without the asterisk.
        icon.IsDirty = false;
        Assert.StartsWith("logo - ", window.Title);
    });

    [Fact]
    public void ExportPng_DrawsEveryLayerClippedToTheRoundedSquare() => Ui.Run(() =>
    {
        MainWindow window = Sample(out Icon icon);
        string prefix = Path.Combine(Ui.NewFolder(), "logo");

        Assert.Equal([prefix + ".png"], Ui.Export(window, "ExportBitmap", prefix));

        var png = BitmapFrame.Create(new MemoryStream(File.ReadAllBytes(prefix + ".png")));
        Assert.Equal((256, 256), (png.PixelWidth, png.PixelHeight));
        // The centre lies outside both red cells, so it shows the background.
        Assert.Equal(BLUE, Pixel(png, 128, 128));
        Assert.Equal(Colors.Red, Pixel(png, 140, 64));
        // (22, 22) is about 59.4 from the corner arc's centre at (64, 64), which is inside the
        // radius of 64, so the red cell is not clipped there.
        Assert.Equal(Colors.Red, Pixel(png, 22, 22));
        // (2, 2) is about 87.7 from (64, 64), which is outside the rounding, so the pixel must be
        // fully transparent.
        Assert.Equal(0, Pixel(png, 2, 2).A);
        // The text is antialiased, so the test only asks that some pixel in the 40×30 area at 20,
        // 180 is close to yellow.
        Assert.Contains(Enumerable.Range(180, 30).SelectMany(y => Enumerable.Range(20, 40).Select(x => Pixel(png, x, y))),
            c => c.R > 200 && c.G > 200 && c.B < 60);
    });

    [Fact]
    public void ExportIcon_OneFile_HoldsAPngImagePerSize() => Ui.Run(() =>
    {
        MainWindow window = Sample(out Icon icon);
        icon.ExportMode = ExportType.Icon;
        // This leaves the 16 and 32 sizes, so the file should hold two images.
        icon.Icon48 = icon.Icon256 = false;
        string prefix = Path.Combine(Ui.NewFolder(), "logo");

        Assert.Equal([prefix + ".ico"], Ui.Export(window, "ExportIcon", prefix));

        using var reader = new BinaryReader(File.OpenRead(prefix + ".ico"));
        // The ICO header is reserved 0, type 1 (icon) and an image count of 2.
        Assert.Equal((0, 1, 2), (reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16()));
        var entries = Enumerable.Range(0, 2).Select(_ =>
        {
            byte width = reader.ReadByte();
            // This skips the height, colour count, reserved, planes and bit count bytes of the
            // 16-byte directory entry.
            reader.ReadBytes(7);
            return (width, size: reader.ReadInt32(), offset: reader.ReadInt32());
        }).ToList();
        foreach (var (width, size, offset) in entries)
        {
            reader.BaseStream.Position = offset;
            // Each image must decode as a PNG whose size matches the width in its directory entry.
            var image = new PngBitmapDecoder(new MemoryStream(reader.ReadBytes(size)),
                BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames[0];
            Assert.Equal((width, width), (image.PixelWidth, image.PixelHeight));
        }
        Assert.Equal([16, 32], entries.Select(e => (int)e.width));
    });

    /// <summary>
    /// Written where the decimal separator is a comma, as SVG numbers must not follow it.
    /// </summary>
    [Fact]
    public void ExportVector_WritesEveryLayerAtVectorSize() => Ui.Run(() =>
    {
        MainWindow window = Sample(out Icon icon);
        icon.ExportMode = ExportType.Vector;
        // 512 is twice the 256 canvas, so the radius doubles to 128 and cell 25 moves from 128,
        // 51.2 to 256, 102.4 with a side of 51.2.
        icon.VectorSize = 512;
        ((TextLayer)icon.Layers[2]).X = 20.25;
        string prefix = Path.Combine(Ui.NewFolder(), "logo");

        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under this culture a decimal comma would turn 40.5 into "40,5". The finally block
        // restores the culture so that later tests are not affected.
        CultureInfo.CurrentCulture = new("de-DE");
        try { Assert.Equal([prefix + ".svg"], Ui.Export(window, "ExportVector", prefix)); }
        finally { CultureInfo.CurrentCulture = culture; }

        string svg = File.ReadAllText(prefix + ".svg");
        Assert.Contains("width=\"512\" height=\"512\"", svg);
        Assert.Contains("rx=\"128\"", svg);
        Assert.Contains("fill=\"#2040C0\"", svg);
        Assert.Contains("<rect x=\"256\" y=\"102.4\" width=\"51.2\" height=\"51.2\" fill=\"#FF0000\"", svg);
        // X is 20.25 doubled.
        Assert.Contains("<text x=\"40.5\" y=\"426\"", svg);
        Assert.Contains("fill=\"#FFFF00\" clip-path=\"url(#clip)\">Hi</text>", svg);
    });
}
