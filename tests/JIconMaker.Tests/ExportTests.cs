/*
 * Checks the file-writing side of export: one icon file per size, BMP and JPEG at the bitmap size,
 * and settings that select nothing. It also checks that the export window's mode radio buttons set
 * Icon.ExportMode. Each test works on a fresh folder from Ui.NewFolder and starts exports through
 * Ui.Export by method name.
 */
using System.IO;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JIconMaker.Uis;
using JIconMaker.ViewModels;
using Xunit;

namespace JIconMaker.Tests;

public class ExportTests
{
    [Fact]
    public void ExportIcon_FilePerSize_WritesNameUnderscoreSize() => Ui.Run(() =>
    {
        MainWindow window = Ui.Window(out Icon icon);
        icon.SeparatedIconFiles = true;
        icon.Icon48 = icon.Icon256 = false;
        string prefix = Path.Combine(Ui.NewFolder(), "logo");

        // Separate files are named prefix_size.ico and are listed in size order.
        Assert.Equal([prefix + "_16.ico", prefix + "_32.ico"], Ui.Export(window, "ExportIcon", prefix));
        // At byte 18, the offset field of the first directory entry should be 22: a 6-byte header
        // plus one 16-byte entry, which shows that the file holds a single image.
        Assert.Equal(6 + 16, BitConverter.ToInt32(File.ReadAllBytes(prefix + "_32.ico"), 6 + 12));
        // Byte 6 is the width of that single entry.
        Assert.Equal(32, File.ReadAllBytes(prefix + "_32.ico")[6]);
    });

    [Fact]
    public void ExportBitmap_BmpAndJpg_AtBitmapSize_OnWhite() => Ui.Run(() =>
    {
        MainWindow window = Ui.Window(out Icon icon);
        icon.Background.CornerRadius = 32;
        (icon.ExportBmp, icon.ExportJpg, icon.ExportPng, icon.BitmapSize) = (true, true, false, 64);
        string prefix = Path.Combine(Ui.NewFolder(), "logo");

        Assert.Equal([prefix + ".bmp", prefix + ".jpg"], Ui.Export(window, "ExportBitmap", prefix));

        foreach (string file in new[] { prefix + ".bmp", prefix + ".jpg" })
        {
            var image = BitmapFrame.Create(new MemoryStream(File.ReadAllBytes(file)));
            Assert.Equal((64, 64), (image.PixelWidth, image.PixelHeight));
        }
        var bmp = new FormatConvertedBitmap(BitmapFrame.Create(new MemoryStream(File.ReadAllBytes(prefix + ".bmp"))),
            PixelFormats.Bgra32, null, 0);
        var corner = new byte[4];
        bmp.CopyPixels(new System.Windows.Int32Rect(0, 0, 1, 1), corner, 4, 0);
        // A 32 radius leaves (0, 0) outside the rounded square. Formats without transparency
        // should therefore show opaque white there.
        Assert.Equal(new byte[] { 255, 255, 255, 255 }, corner);
    });

    [Fact]
    public void Export_SettingsThatChooseNothing_WriteNoFile() => Ui.Run(() =>
    {
        MainWindow window = Ui.Window(out Icon icon);
        icon.Icon16 = icon.Icon32 = icon.Icon48 = icon.Icon256 = false;
        icon.ExportPng = false;
        string dir = Ui.NewFolder(), prefix = Path.Combine(dir, "logo");

        // Ui.Export may return null, but here it must return an empty list.
        Assert.Empty(Ui.Export(window, "ExportIcon", prefix)!);
        Assert.Empty(Ui.Export(window, "ExportBitmap", prefix)!);
        // Nothing should be written, not even an empty file.
        Assert.Empty(Directory.GetFiles(dir));
    });

    /// <summary>
    /// Picks a mode as a click does; only the chosen mode is written and only its button stays checked.
    /// </summary>
    [Fact]
    public void ExportSettings_ModeRadios_WriteOnlyTheChosenMode() => Ui.Run(() =>
    {
        Icon icon = new();
        ExportWindow window = new() { DataContext = icon };
        window.Show();
        // The radios are the RadioButton children of the second panel in the window's DockPanel,
        // in mode order.
        var radios = ((StackPanel)((DockPanel)window.Content).Children[1]).Children.OfType<RadioButton>().ToList();
        List<ExportType> modes = [];
        // Recording every ExportMode change shows exactly which values the clicks set, and in what
        // order.
        icon.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(Icon.ExportMode)) modes.Add(icon.ExportMode); };

        ((ISelectionItemProvider)new RadioButtonAutomationPeer(radios[2])).Select();
        ((ISelectionItemProvider)new RadioButtonAutomationPeer(radios[0])).Select();

        Assert.Equal([ExportType.Vector, ExportType.Icon], modes);
        // Only the last radio selected, the Icon button, stays checked.
        Assert.Equal([true, false, false], radios.Select(r => r.IsChecked == true));
        window.Close();
    });
}
