// Stand-in for the JTool library's colour picker: a colour is picked from a small palette or typed
// as text (a name, #RRGGBB or #AARRGGBB).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JTool.Dialogs;

public class ColorPickerDialog : Window
{
    private static readonly Color[] PALETTE =
    [
        Colors.Black, Colors.Gray, Colors.White, Colors.Red, Colors.Orange, Colors.Yellow,
        Colors.Green, Colors.Teal, Colors.Blue, Colors.Purple, Colors.Transparent,
    ];

    private readonly TextBox _text = new() { MinWidth = 160, Margin = new Thickness(4), VerticalContentAlignment = VerticalAlignment.Center };
    private readonly Border _preview = new() { Width = 32, Height = 32, Margin = new Thickness(4), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
    private Color _color;

    public ColorPickerDialog()
    {
        Title = "Color";
        WrapPanel palette = new() { MaxWidth = 240 };
        foreach (Color c in PALETTE)
        {
            Button swatch = new() { Width = 24, Height = 24, Margin = new Thickness(2), Background = new SolidColorBrush(c), ToolTip = c.ToString() };
            swatch.Click += (_, _) => _text.Text = c.ToString();
            palette.Children.Add(swatch);
        }
        // The preview follows the text, and stays empty while the text is no colour.
        _text.TextChanged += (_, _) => _preview.Background = Parse() is Color c ? new SolidColorBrush(c) : null;
        StackPanel row = new() { Orientation = Orientation.Horizontal, Children = { _preview, _text } };
        DialogFrame.Build(this, new StackPanel { Children = { palette, row } }, Accept);
    }

    /// <summary>
    /// The colour the dialog starts from, and after OK the one that was picked.
    /// </summary>
    public Color Color
    {
        get => _color;
        set { _color = value; _text.Text = value.ToString(); }
    }

    private Color? Parse()
    {
        try { return (Color)ColorConverter.ConvertFromString(_text.Text); }
        catch { return null; }
    }

    private bool Accept()
    {
        if (Parse() is not Color c) return false;
        _color = c;
        return true;
    }
}
