/*
 * Tests the layer model: resizing and moving the block grid, marking text edits as changes and
 * saving them, the font dialog, and adding, removing and moving layers. Layer 0 is always the
 * background, so new layers begin at index 1. Cells turns a block layer into a row-major string of
 * 1s and 0s, so one expected string can describe a whole grid.
 */
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using JIconMaker.Uis;
using JIconMaker.ViewModels;
using Xunit;

namespace JIconMaker.Tests;

public class LayerTests
{
    private static string Cells(BlockLayer layer)
        => string.Concat(Enumerable.Range(0, layer.Blocks.Length).Select(i => layer[i] ? '1' : '0'));

    [Fact]
    public void BlockCount_ShrinkThenGrow_KeepsTheTopLeftCells() => Ui.Run(() =>
    {
        BlockLayer layer = new();
        // These are cells (0,0), (7,7), (0,9), (9,0) and (8,8).
        foreach (int i in new[] { 0, 7 * 10 + 7, 9, 9 * 10, 8 * 10 + 8 }) layer[i] = true;

        layer.BlockCount = 8;
        Assert.Equal(64, layer.Blocks.Length);
        // Only cells whose row and column are both below 8 survive, so (7,7) is re-indexed to
        // 7×8+7 = 63, the last cell.
        Assert.Equal("1" + new string('0', 62) + "1", Cells(layer));

        layer.BlockCount = 10;
        // After growing the grid, (7,7) is back at 7×10+7 = 77, and cells lost in the shrink do
        // not return.
        Assert.Equal([0, 77], Enumerable.Range(0, 100).Where(i => layer[i]));
    });

    /// <summary>
    /// On a 3×3 grid holding cells (0,0), (0,1) and (1,2), row-major.
    /// </summary>
    [Theory]
    [InlineData("↖", "010000101")]
    [InlineData("↘", "000011100")]
    [InlineData("↷", "001001010")]
    [InlineData("⇋", "011100000")]
    [InlineData("⇅", "000001110")]
    public void AdjustBlocks_MovesWithWrapTurnsAndFlips(string button, string expected) => Ui.Run(() =>
    {
        BlockLayer layer = new() { BlockCount = 3 };
        layer[0] = layer[1] = layer[5] = true;

        // For example, ↖ moves one step up and left with wrap-around, so (0,0) goes to (2,2) = 8,
        // (0,1) to (2,0) = 6, and (1,2) to (0,1) = 1. That gives "010000101". ↷ maps (r,c) to (c,
        // 2−r).
        layer.AdjustBlocks(button);

        Assert.Equal(expected, Cells(layer));
    });

    [Fact]
    public void TextEdit_MarksTheIconModified_AndIsSaved() => Ui.Run(() =>
    {
        Icon icon = new();
        var text = (TextLayer)icon.Layers[icon.CreateLayer("text")];
        // The flag is cleared after each change so that each assertion checks only the edit before
        // it.
        icon.IsDirty = false;

        text.Text = "Yo";
        Assert.True(icon.IsDirty);
        icon.IsDirty = false;
        text.Y = 99;
        Assert.True(icon.IsDirty);

        string file = Path.Combine(Ui.NewFolder(), "t.jco");
        Assert.True(Icon.Save(file, icon));
        // Index 1 is used because the background is saved as layer 0.
        JsonElement saved = JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("Layers")[1];
        Assert.Equal("Yo", saved.GetProperty("Text").GetString());
        Assert.Equal(99, saved.GetProperty("Position").GetProperty("Y").GetDouble());
    });

    /// <summary>
    /// Font, then OK with nothing changed in the dialog, as a user who only looks at it.
    /// </summary>
    [Fact]
    public void FontDialog_StartsFromTheTextsWeightAndStyle() => Ui.Run(() =>
    {
        MainWindow window = Ui.Window(out Icon icon);
        window.Show();
        var text = (TextLayer)icon.Layers[icon.CreateLayer("text")];
        text.TextWeight = FontWeights.Bold;
        text.TextStyle = FontStyles.Italic;
        window.layers.SelectedIndex = 1;

        // This is queued before the modal dialog opens and runs once the dialog's message loop
        // reaches idle. It then clicks OK, the first child of the dialog's first panel.
        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, () =>
        {
            Window dialog = Application.Current.Windows.OfType<JTool.Dialogs.FontDialog>().Single();
            var ok = (Button)((Panel)((DockPanel)dialog.Content).Children[0]).Children[0];
            ok.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        });
        // Font_Click is private, so it is called by reflection with a null sender and null
        // arguments. It returns only after the dialog closes.
        typeof(MainWindow).GetMethod("Font_Click", BindingFlags.NonPublic | BindingFlags.Instance)!
            .Invoke(window, [null, null]);

        Assert.Equal((FontWeights.Bold, FontStyles.Italic), (text.TextWeight, text.TextStyle));
        icon.IsDirty = false;
        window.Close();
    });

    [Fact]
    public void LayerList_AddsAtTheEnd_AndNeverRemovesOrPassesTheBackground() => Ui.Run(() =>
    {
        Icon icon = new();

        // Layer type names match without regard to case, and new layers are appended, so their
        // indexes are 1 and then 2.
        Assert.Equal(1, icon.CreateLayer("Block"));
        Assert.Equal(2, icon.CreateLayer("TEXT"));
        // An unknown type gives -1.
        Assert.Equal(-1, icon.CreateLayer("circle"));
        // The background refuses removal with -2, and an index past the end gives -1.
        Assert.Equal(-2, icon.RemoveLayer(0));
        Assert.Equal(-1, icon.RemoveLayer(3));
        // A layer cannot move above the background (-3) or below the last layer (-4). A legal move
        // returns the layer's new index.
        Assert.Equal(-3, icon.MoveLayer(1, up: true));
        Assert.Equal(-4, icon.MoveLayer(2, up: false));
        Assert.Equal(1, icon.MoveLayer(2, up: true));
        Assert.IsType<TextLayer>(icon.Layers[1]);
        Assert.Equal(2, icon.RemoveLayer(1));
        Assert.Equal([typeof(BackgroundLayer), typeof(BlockLayer)], icon.Layers.Select(l => l.GetType()));
    });
}
