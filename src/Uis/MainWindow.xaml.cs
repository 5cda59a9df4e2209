/*
 * Main window that edits an icon made of stacked layers, then saves, loads and exports it. The
 * loaded Icon is the window's DataContext, and the selected layer in the layers list decides which
 * editing panel and helper canvas are shown. `_layer` holds that selected layer, and the colour,
 * font, drag and block-painting handlers act on it only when it is of the right kind. Open, New
 * and closing the window all ask before discarding unsaved changes. Export needs a saved file
 * path, because output names are built from it.
 */
using JIconMaker.Settings;
using JIconMaker.ViewModels;
using JTool;
using JTool.Dialogs;
using Microsoft.Win32;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Path = System.IO.Path;

namespace JIconMaker.Uis
{
    // MainWindow.xaml.cs 在主視窗中定義和實現 icon 的繪製和匯出過程。

    public partial class MainWindow : Window
    {
        private const string FILE_FILTER = "JIcon|*.jco";

        /// <summary>
        /// One dialog instance of each kind is kept for the window's lifetime and reused for every
        /// open and save.
        /// </summary>
        private readonly OpenFileDialog OPEN_DIALOG = new() { Filter = FILE_FILTER };
        private readonly SaveFileDialog SAVE_DIALOG = new() { Filter = FILE_FILTER };

        /// <summary>
        /// Current document; replaced only through SetIconData so that the DataContext stays in
        /// step with it.
        /// </summary>
        private Icon _icon;
        /// <summary>
        /// Layer chosen in the layers list, set by ChangeLayer; the handlers below type-check it
        /// before use.
        /// </summary>
        private Layer _layer;

        /// <summary>
        /// True from a left press on the text grid until release or leave; `_offset` is the press
        /// point inside that grid.
        /// </summary>
        private bool _isDrag;
        private Point _offset;

        public MainWindow()
        {
            InitializeComponent();
            SetIconData(InitializeIconData());
            canvas.ReLayout();
        }

        private static Icon InitializeIconData()
        {
            // Element 0 is the program path, so a file to open can only come from element 1. If it
            // is missing or fails to load, an empty icon is used.
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length < 2) return new();
            return ViewModels.Icon.Load(args[1]) ?? new();
        }

        private void SetIconData(Icon icon)
        {
            _icon = icon;
            DataContext = _icon;
            // Selects the first layer, the background, so the editing panel matches the new
            // document.
            layers.SelectedIndex = 0;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing proceeds when there are no unsaved changes or the user agrees to discard
            // them; otherwise closing is cancelled.
            if (_icon is not { IsDirty: true } || HandleModifiedIcon()) return;
            e.Cancel = true;
        }

        #region ToolBar

        private void New_Click(object sender, RoutedEventArgs e)
        {
            if (!HandleModifiedIcon()) return;

            SetIconData(new());
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            if (!HandleModifiedIcon()) return;
            if (OPEN_DIALOG.ShowDialog() != true) return;

            Icon icon = ViewModels.Icon.Load(OPEN_DIALOG.FileName);
            if (icon is null)
            {
                MessageDialog.Show("Load icon failed!", "O_Q", this, MessageBoxImage.Warning);
                return;
            }

            SetIconData(icon);
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // An icon that has never been saved has no path yet, so Save falls back to Save As.
            if (string.IsNullOrEmpty(_icon.File))
            {
                SaveIconToNewFile();
                return;
            }

            SaveIcon();
        }

        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveIconToNewFile();
        }

        private bool HandleModifiedIcon()
        {
            // Returns true when it is fine to replace the current icon. The question defaults to
            // No, so only an explicit Yes discards the changes.
            if (_icon is not { IsDirty: true }) return true;

            return MessageDialog.Show("Icon is modified, discard it?", "Unsaved Icon", this,
                MessageBoxImage.Question, MessageBoxButton.YesNo, MessageBoxResult.No) is MessageBoxResult.Yes;
        }

        private void SaveIcon()
        {
            if (ViewModels.Icon.Save(_icon.File, _icon))
            {
                // The dirty flag is cleared only after a successful save, so a failed save still
                // warns on close.
                _icon.IsDirty = false;
                return;
            }
            MessageDialog.Show("Save icon failed!", ">_<", this, MessageBoxImage.Warning);
        }

        private void SaveIconToNewFile()
        {
            if (SAVE_DIALOG.ShowDialog() != true) return;

            if (ViewModels.Icon.Save(SAVE_DIALOG.FileName, _icon))
            {
                _icon.IsDirty = false;
                // The path is adopted only when the save succeeds, so a failed Save As leaves the
                // previous path in place.
                _icon.File = SAVE_DIALOG.FileName;
                return;
            }
            MessageDialog.Show("Save icon failed!", ">_<", this, MessageBoxImage.Warning);
        }

        private void Export_Click(object sender, RoutedEventArgs e)
        {
            Export();
        }

        private void ExportSetting_Click(object sender, RoutedEventArgs e)
        {
            if (new ExportWindow { Owner = this, DataContext = _icon }.ShowDialog() != true) return;

            Export();
        }

        private void Export()
        {
            // Output names come from the saved path, so an unsaved icon cannot be exported.
            if (string.IsNullOrEmpty(_icon.File))
            {
                MessageDialog.Show("Save icon first!", "(σ′▽‵)′▽‵)σ", this, MessageBoxImage.Warning);
                return;
            }

            string dir = Path.GetDirectoryName(_icon.File);
            string file = Path.GetFileNameWithoutExtension(_icon.File);
            // Example: saved as C:\a\logo.jco gives the prefix C:\a/logo, which becomes
            // C:\a/logo.ico and so on. With no directory part, the prefix is just logo.
            string prefix = string.IsNullOrEmpty(dir) ? file : dir + '/' + file;

            string[] files = _icon.ExportMode switch
            {
                ExportType.Icon => ExportIcon(prefix),
                ExportType.Bitmap => ExportBitmap(prefix),
                ExportType.Vector => ExportVector(prefix),
                _ => throw new InvalidOperationException()
            };
            // The exporters return null when an exception occurs or the single output fails. An
            // empty array means nothing was selected or written.
            if (files == null)
            {
                MessageDialog.Show("Export failed, please check export settings.", "=3=", this, MessageBoxImage.Error);
                return;
            }
            if (files.Length == 0)
            {
                MessageDialog.Show("No data to export, please check export settings.", "?_?", this, MessageBoxImage.Warning);
                return;
            }
            if (MessageDialog.Show($"Export {files.Length} file(s) success: \n{string.Join(Environment.NewLine, files)}\n\nOpen file(s)?", "\\^-^/",
                this, MessageBoxImage.Question, MessageBoxButton.YesNo, MessageBoxResult.No) == MessageBoxResult.No) return;

            foreach (string f in files)
            {
                // Shell execution opens each exported file with whatever program the system
                // associates with it.
                Process.Start(new ProcessStartInfo(f) { UseShellExecute = true });
            }
        }

        private string[] ExportIcon(string prefix)
        {
            // When no sizes are selected, an empty result is returned so the user is told there is
            // nothing to export, not that export failed.
            List<int> sizes = Setting.CollectIconSize(_icon);
            if (sizes.Count == 0) return [];

            try
            {
                // Separate mode writes one file per size, such as prefix_16.ico and prefix_32.ico,
                // and lists only the ones that saved. If every size fails, the result is empty
                // instead of null.
                if (_icon.SeparatedIconFiles)
                {
                    List<string> result = [];
                    foreach (int size in sizes)
                    {
                        string p = $"{prefix}_{size}.ico";
                        if (canvas.SaveToIcon(p, [size])) result.Add(p);
                    }
                    return [.. result];
                }
                else
                {
                    string p = prefix + ".ico";
                    return canvas.SaveToIcon(p, sizes) ? [p] : null;
                }
            }
            catch { return null; }
        }

        private string[] ExportBitmap(string prefix)
        {
            List<string> result = [];
            try
            {
                string path = prefix + ".bmp";
                // Each format is written only when its flag is on. The && stops a disabled format
                // from being written, and the formats are tried in the order bmp, jpg, png.
                if (_icon.ExportBmp && canvas.SaveToBitmap(path, BitmapType.Bmp, _icon.BitmapSize)) result.Add(path);

                path = prefix + ".jpg";
                if (_icon.ExportJpg && canvas.SaveToBitmap(path, BitmapType.Jpg, _icon.BitmapSize, _icon.JpegQuality)) result.Add(path);

                path = prefix + ".png";
                if (_icon.ExportPng && canvas.SaveToBitmap(path, BitmapType.Png, _icon.BitmapSize)) result.Add(path);

                return [.. result];
            }
            catch { return null; }
        }

        private string[] ExportVector(string prefix)
        {
            try
            {
                string path = prefix + ".svg";
                // The SVG is produced by the icon model itself, not by the drawing canvas.
                return _icon.SaveToSvg(path, _icon.VectorSize) ? [path] : null;
            }
            catch { return null; }
        }

        #endregion

        #region Settings

        private void About_Click(object sender, RoutedEventArgs e)
        {
            AboutDialog.ShowDialog(this, null, "https://software.example/icon-tool/");
        }

        #endregion

        #region Layers

        private void CreateLayer_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag names the kind of layer to create. A negative result from
            // CreateLayer means creation failed.
            if (sender is not Button { Tag: string s }) return;
            if (_icon.CreateLayer(s) < 0) MessageDialog.Show($"Create \"{s}\" layer failed.", "OAQ?", this, MessageBoxImage.Warning);
        }

        private void RemoveLayer_Click(object sender, RoutedEventArgs e)
        {
            int index = layers.SelectedIndex;
            // A negative index means nothing is selected, and index 0 is the background layer,
            // which is never removed.
            if (index <= 0) return; // 第一個圖層不可刪除。
            if (_icon.RemoveLayer(index) < 0) MessageDialog.Show("Remove layer failed.", "OAQ?", this, MessageBoxImage.Warning);
            // Example: with 3 layers, removing index 2 leaves 2 items, so index equals the count
            // and the selection moves to 1. Removing index 1 keeps index 1, which is now the layer
            // that followed it.
            layers.SelectedIndex = index == layers.Items.Count ? layers.Items.Count - 1 : index; // 刪除後，選定同一位置的圖層。
        }

        private void MoveLayer_Click(object sender, RoutedEventArgs e)
        {
            int index = layers.SelectedIndex;
            if (index < 0 || sender is not Button { Tag: string s }) return;
            // A Tag of "up" in any letter case moves the layer up, and any other text moves it
            // down. The result is the layer's new index, or a negative code.
            index = _icon.MoveLayer(index, s.Equals("up", StringComparison.CurrentCultureIgnoreCase));
            switch (index)
            {
                // Only a positive new index is selected again; other results leave the selection
                // as it is.
                case > 0:
                    layers.SelectedIndex = index; // 圖層移動時，選定該圖層。
                    break;
                case -1:
                    MessageDialog.Show("Remove layer failed.", "OAQ?", this, MessageBoxImage.Warning);
                    break;
                case -2:
                    MessageDialog.Show("Can not move background layer.", "x.x", this, MessageBoxImage.Warning);
                    break;
            }
        }

        private void Layer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 while the list has no selection, for example during a reset, and
            // then there is no layer to show.
            if (layers.SelectedIndex < 0) return;
            Layer layer = _icon.Layers[layers.SelectedIndex];
            GroupBox panel = layer switch
            {
                BackgroundLayer => backgroundPanel,
                BlockLayer => blockPanel,
                TextLayer => textPanel,
                _ => null // 不應該執行到這。
            };
            ChangeLayer(layer, panel);
        }

        private void ChangeLayer(Layer layer, GroupBox panel)
        {
            _layer = layer;

            // Exactly one panel is made visible, bound to the layer; the others are collapsed and
            // unbound.
            UpdatePanel(backgroundPanel, panel == backgroundPanel ? layer : null);
            UpdatePanel(blockPanel, panel == blockPanel ? layer : null);
            UpdatePanel(textPanel, panel == textPanel ? layer : null);

            UpdateHelperCanvas(blocks, typeof(BlockLayer), layer);
            UpdateHelperCanvas(text, typeof(TextLayer), layer);
        }

        /// <summary>顯示或隱藏調色板 GroupBox。</summary>
        /// <param name="panel">調色板 GroupBox。</param>
        /// <param name="data">如果不為 <see langword="null"/> 則顯示該調色板。</param>
        private static void UpdatePanel(GroupBox panel, object data = null)
        {
            panel.Visibility = data == null ? Visibility.Collapsed : Visibility.Visible;
            panel.DataContext = data;
        }

        /// <summary>顯示或隱藏輔助用的圖層 Canvas。</summary>
        /// <param name="c">輔助圖層。</param>
        /// <param name="type">圖層類型。</param>
        /// <param name="data">如果是指定類型則顯示輔助圖層。</param>
        private static void UpdateHelperCanvas(Canvas c, Type type, object data = null)
        {
            // The exact runtime type is compared, so a subclass of BlockLayer or TextLayer would
            // not show the helper canvas.
            if (data == null || data.GetType() != type)
            {
                c.Visibility = Visibility.Collapsed;
                c.DataContext = null;
                return;
            }
            c.Visibility = Visibility.Visible;
            c.DataContext = data;
        }

        /// <summary>顯示顏色選擇器。</summary>
        private void ColorPicker_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts from the clicked control's current background colour, and controls
            // without a solid brush are ignored.
            if (sender is not Control { Background: SolidColorBrush brush }) return;

            ColorPickerDialog dialog = new() { Owner = this, Color = brush.Color };
            if (dialog.ShowDialog() != true) return;
            // A new brush is assigned to the selected layer, whichever control opened the dialog.
            _layer.Brush = new SolidColorBrush(dialog.Color);
        }

        /// <summary>背景方塊圖層微調按鈕單擊事件。按鈕的 Content 就是微調的順、逆方向。</summary>
        private void AdjustBlock_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button { Content: string s }) return;
            if (_layer is not BlockLayer l) return;
            // The button text is handed unchanged to AdjustBlocks as the direction.
            l.AdjustBlocks(s);
        }

        /// <summary>設定字體。</summary>
        private void Font_Click(object sender, RoutedEventArgs e)
        {
            if (_layer is not TextLayer t) return;
            // The dialog is filled from the text layer's current font so that cancelling changes
            // nothing, and all four values are written back only on OK.
            FontDialog dialog = new()
            {
                Owner = this,
                Font = t.TextFont.Source,
                FontSize = t.TextSize,
                FontWeight = t.TextWeight,
                FontStyle = t.TextStyle,
            };
            if (dialog.ShowDialog() != true) return;
            // The font family is rebuilt from the family name that the dialog returns.
            t.TextFont = new(dialog.Font);
            t.TextSize = dialog.FontSize;
            t.TextWeight = dialog.FontWeight;
            t.TextStyle = dialog.FontStyle;
        }

        #region Drag

        private void Text_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The press is recorded only while a text layer is selected; the press point is taken
            // relative to the grabbed grid.
            if (sender is not Grid grid || _layer is not TextLayer) return;
            _isDrag = true;
            _offset = e.GetPosition(grid);
        }

        private void Text_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isDrag is false || _layer is not TextLayer t) return;
            Point p = e.GetPosition(canvas);
            // Subtracting the grab offset keeps the same point of the text under the pointer.
            // Example: grabbed at (5,3) with the pointer at (40,30) on the canvas gives X=35 and
            // Y=27.
            t.X = p.X - _offset.X;
            t.Y = p.Y - _offset.Y;
        }

        private void Text_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isDrag = false;
        }

        private void Text_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the grid ends the drag even if the button is still held, so the text stops
            // following the pointer.
            _isDrag = false;
        }

        #endregion

        #endregion

        #region Canvas Manipulation

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_layer is not BlockLayer l) return;
            // The left button paints and the right button erases. If both are held, left wins.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                PaintBlock(l, e.GetPosition(canvas));
            }
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                PaintBlock(l, e.GetPosition(canvas), true);
            }
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging with a button held paints or erases every cell the pointer passes over.
            if (_layer is not BlockLayer l) return;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                PaintBlock(l, e.GetPosition(canvas));
            }
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                PaintBlock(l, e.GetPosition(canvas), true);
            }
        }

        private void PaintBlock(BlockLayer l, Point p, bool erase = false)
        {
            int index = GetBlockIndex(l.BlockCount, p);
            // Paints the cell under the pointer, or clears it when erasing.
            l[index] = !erase;
        }

        private int GetBlockIndex(int c, Point p)
        {
            // The CanvasSize resource must be stored as a double for this unboxing cast; dividing
            // it by the cell count c gives the width of one cell.
            double size = (double)FindResource("CanvasSize") / c;
            // A point exactly on the right or bottom edge would give x or y equal to c, outside the
            // grid, so it is kept in the last column or row.
            int x = Math.Min((int)(p.X / size), c - 1), y = Math.Min((int)(p.Y / size), c - 1);
            // Cells are numbered row by row. Example: with a cell size of 30 and c = 8, the point
            // (95,61) gives x=3 and y=2, so the index is 2*8+3 = 19.
            return y * c + x;
        }

        #endregion
    }
}
