// Stand-in for the JTool library's font dialog: family from the installed fonts, size, weight and
// style.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JTool.Dialogs;

public class FontDialog : Window
{
    private static readonly FontWeight[] WEIGHTS =
    [
        FontWeights.Thin, FontWeights.ExtraLight, FontWeights.Light, FontWeights.Normal, FontWeights.Medium,
        FontWeights.SemiBold, FontWeights.Bold, FontWeights.ExtraBold, FontWeights.Black,
    ];
    private static readonly FontStyle[] STYLES = [FontStyles.Normal, FontStyles.Italic, FontStyles.Oblique];

    private readonly ComboBox _family = new() { ItemsSource = Fonts.SystemFontFamilies.Select(f => f.Source).Order().ToList() };
    private readonly TextBox _size = new();
    private readonly ComboBox _weight = new() { ItemsSource = WEIGHTS };
    private readonly ComboBox _style = new() { ItemsSource = STYLES };

    public FontDialog()
    {
        Title = "Font";
        Grid grid = new() { MinWidth = 240 };
        grid.ColumnDefinitions.Add(new() { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new());
        AddRow(grid, "Family", _family);
        AddRow(grid, "Size", _size);
        AddRow(grid, "Weight", _weight);
        AddRow(grid, "Style", _style);
        DialogFrame.Build(this, grid, Accept);
        // The properties are given after construction, so the controls take them when shown.
        Loaded += (_, _) =>
        {
            _family.SelectedItem = Font;
            _size.Text = FontSize.ToString();
            _weight.SelectedItem = FontWeight;
            _style.SelectedItem = FontStyle;
        };
    }

    /// <summary>
    /// The family name. These four hide the window's own font members, so that the dialog's text
    /// keeps its usual look; after OK they hold the choice.
    /// </summary>
    public string Font { get; set; } = string.Empty;
    public new double FontSize { get; set; } = 12;
    public new FontWeight FontWeight { get; set; } = FontWeights.Normal;
    public new FontStyle FontStyle { get; set; } = FontStyles.Normal;

    private static void AddRow(Grid grid, string label, Control control)
    {
        int row = grid.RowDefinitions.Count;
        grid.RowDefinitions.Add(new());
        Label l = new() { Content = label };
        control.Margin = new Thickness(4);
        Grid.SetRow(l, row);
        Grid.SetRow(control, row);
        Grid.SetColumn(control, 1);
        grid.Children.Add(l);
        grid.Children.Add(control);
    }

    /// <summary>
    /// A size that is no positive number keeps the dialog open. A family that is not installed,
    /// and so not in the list, stays as it was given.
    /// </summary>
    private bool Accept()
    {
        if (!double.TryParse(_size.Text, out double size) || size <= 0) return false;
        Font = _family.SelectedItem as string ?? Font;
        FontSize = size;
        FontWeight = _weight.SelectedItem is FontWeight w ? w : FontWeight;
        FontStyle = _style.SelectedItem is FontStyle s ? s : FontStyle;
        return true;
    }
}
