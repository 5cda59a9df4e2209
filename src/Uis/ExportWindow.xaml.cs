/*
 * Code for the export dialog. The Export button closes the dialog with a true result and the close
 * button closes it without setting one. Three preset buttons rewrite the nine size flags on the
 * icon view model bound as DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace JIconMaker.Uis;

/// <summary>
/// ExportWindow.xaml の相互作用ロジック
/// </summary>
public partial class ExportWindow : Window
{
    public ExportWindow()
    {
        InitializeComponent();
    }
    private void Export_Click(object sender, RoutedEventArgs e)
    {
        // DialogResult is set before Close so that the ShowDialog caller gets true.
        DialogResult = true;
        Close();
    }

    private void Close_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void ClassicIcon_Click(object sender, RoutedEventArgs e)
    {
        SetIconSize([ 16, 24, 32, 48, 64 ]);
    }

    private void AeroIcon_Click(object sender, RoutedEventArgs e)
    {
        SetIconSize([ 16, 32, 48, 256 ]);
    }

    private void AllIcon_Click(object sender, RoutedEventArgs e)
    {
        SetIconSize([ 16, 24, 32, 40, 48, 64, 96, 128, 256 ]);
    }
    /// <summary>
    /// Each of the nine flags becomes true only if its size is in the preset, so the presets
    /// replace the old choice instead of adding to it. The method does nothing when DataContext is
    /// not an Icon.
    /// </summary>
    private void SetIconSize(HashSet<int> sizes)
    {
        if (DataContext is not ViewModels.Icon icon)
            return;
        icon.Icon16 = sizes.Contains(16);
        icon.Icon24 = sizes.Contains(24);
        icon.Icon32 = sizes.Contains(32);
        icon.Icon40 = sizes.Contains(40);
        icon.Icon48 = sizes.Contains(48);
        icon.Icon64 = sizes.Contains(64);
        icon.Icon96 = sizes.Contains(96);
        icon.Icon128 = sizes.Contains(128);
        icon.Icon256 = sizes.Contains(256);
    }
}
