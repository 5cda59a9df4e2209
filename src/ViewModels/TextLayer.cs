/*
 * Text layer that defaults to white "icon" in Arial size 36 at (32, 42). Its font family, size,
 * style and weight notify like the base properties, and Icon's SVG output writes them as text
 * attributes, scaling the position and size.
 */
using System.Windows;
using System.Windows.Media;

namespace JIconMaker.ViewModels;

internal class TextLayer : Layer
{
    public TextLayer() : base(Colors.White)
    {
        // These go through the base setters, so they raise PropertyChanged before any handler can
        // be attached.
        X = 32;
        Y = 42;
    }

    private string _text = "icon";
    public string Text { get => _text; set => SetField(ref _text, value); }

    private FontFamily _textFont = new("Arial");
    public FontFamily TextFont { get => _textFont; set => SetField(ref _textFont, value); }

    private double _textSize = 36;
    public double TextSize { get => _textSize; set => SetField(ref _textSize, value); }

    private FontStyle _textStyle = FontStyles.Normal;
    public FontStyle TextStyle { get => _textStyle; set => SetField(ref _textStyle, value); }

    private FontWeight _textWeight = FontWeights.Normal;
    public FontWeight TextWeight { get => _textWeight; set => SetField(ref _textWeight, value); }
}
