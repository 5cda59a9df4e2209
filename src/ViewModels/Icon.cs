/*
 * View model for one icon document: a layer stack, export options, a few UI settings and dirty
 * tracking. Index 0 of the stack is treated as the background, and RemoveLayer and MoveLayer
 * refuse to touch it. Every property change except IsDirty, Name and File sets IsDirty. Layer
 * events are forwarded, so edits inside a layer also mark the icon dirty. The icon can be written
 * as SVG, and it is saved and loaded as JSON through implicit conversions to and from Setting,
 * with older 1.0 files upgraded on load.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Windows;
using JIconMaker.Settings;

namespace JIconMaker.ViewModels;

internal partial class Icon : INotifyPropertyChanged
{
    #region Events

    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// Any other name first sets IsDirty to true. That nested call arrives with the name IsDirty,
    /// which is excluded, so the recursion stops after one level. The IsDirty notification, if the
    /// flag was false, fires before the original one.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string? name = null)
    {
        if (name is not ("IsDirty" or "Name" or "File"))
        {
            IsDirty = true;
        }
        PropertyChanged?.Invoke(this, new(name));
    }

    /// <summary>
    /// Assigns and notifies only when the value differs; returns whether it changed.
    /// </summary>
    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? name = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(name);
        return true;
    }

    #endregion Events

    #region SerializableProperties

    #region Meta

    private bool _isDirty = false;
    public bool IsDirty { get => _isDirty; set => SetField(ref _isDirty, value); }

    private string _name = string.Empty;
    public string Name { get => _name; private set => SetField(ref _name, value); }

    private string _file = string.Empty;
    /// <summary>
    /// The path is stored first and Name is then derived from it, so "icons/logo.json" gives Name
    /// "logo". Neither change marks the icon dirty.
    /// </summary>
    public string File { get => _file; set { _ = SetField(ref _file, value); Name = GetNameFromFile(_file); } }
    private static string GetNameFromFile(string file) => Path.GetFileNameWithoutExtension(file);

    #endregion Meta

    #region Layers

    /// <summary>
    /// A change to any property of a layer is reported on the icon under the name
    /// Layer_PropertyChanged, which marks the icon dirty. The layer's own property name is not
    /// passed on.
    /// </summary>
    private void Layer_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        OnPropertyChanged(nameof(Layer_PropertyChanged));
    }

    /// <summary>
    /// Casts the first layer, so this throws InvalidCastException when index 0 holds another layer
    /// type and ArgumentOutOfRangeException when the list is empty.
    /// </summary>
    public BackgroundLayer Background => (BackgroundLayer)Layers[0];

    private ObservableCollection<Layer> _layers = [ new BackgroundLayer() ];
    public ObservableCollection<Layer> Layers
    {
        get => _layers;
        set
        {
            // Passing the same instance is ignored. Otherwise the handler is moved from the old
            // collection's items to the new one's, so replaced layers stop dirtying this icon.
            if (ReferenceEquals(_layers, value)) return;
            foreach (Layer layer in Layers)
                layer.PropertyChanged -= Layer_PropertyChanged;
            _layers = value;
            OnPropertyChanged();
            foreach (Layer layer in Layers)
                layer.PropertyChanged += Layer_PropertyChanged;
        }
    }

    /// <summary>
    /// Appends a block or text layer (the type name is matched case-insensitively), raises a change
    /// named CreateLayer, hooks the new layer and returns its index. With a background and one
    /// block, CreateLayer("Text") returns 2. An unknown name returns -1 and changes nothing.
    /// </summary>
    public int CreateLayer(string type)
    {
        lock (_layers)
        {
            switch (type.ToLower())
            {
                case "block": Layers.Add(new BlockLayer()); break;
                case "text": Layers.Add(new TextLayer()); break;
                default: return -1;
            }
            OnPropertyChanged();
            Layers.Last().PropertyChanged += Layer_PropertyChanged;
            return Layers.Count - 1;
        }
    }
    /// <summary>
    /// Returns -1 for an index out of range and -2 for the background. Otherwise it unhooks and
    /// removes the layer and returns the new count, so removing index 1 of three layers returns 2.
    /// </summary>
    public int RemoveLayer(int index)
    {
        if (index < 0 || index >= Layers.Count)
            return -1;
        if (index == 0)
            return -2;
        lock (_layers)
        {
            Layers[index].PropertyChanged -= Layer_PropertyChanged;
            Layers.RemoveAt(index);
            OnPropertyChanged();
        }
        return Layers.Count;
    }
    /// <summary>
    /// Swaps a layer with its neighbour and returns the layer's new index. Up means toward index 0,
    /// so MoveLayer(2, true) swaps indices 1 and 2 and returns 1. The checks run in order: out of
    /// range gives -1, the background gives -2, index 1 moving up gives -3 so the background is
    /// never displaced, and the last layer moving down gives -4.
    /// </summary>
    public int MoveLayer(int index, bool up)
    {
        if (index < 0 || index >= Layers.Count)
            return -1;
        if (index == 0)
            return -2;
        if (index == 1 && up)
            return -3;
        if (index == Layers.Count - 1 && !up)
            return -4;
        int old = index + (up ? -1 : 1);
        (Layers[old], Layers[index]) = (Layers[index], Layers[old]);
        OnPropertyChanged();
        return old;
    }

    #endregion Layers

    #region Export

    private ExportType _exportMode = ExportType.Bitmap;
    public ExportType ExportMode { get => _exportMode; set => SetField(ref _exportMode, value); }

    #endregion Export

    #region UI

    private bool _snapToTicks = true;
    public bool SnapToTicks { get => _snapToTicks; set => SetField(ref _snapToTicks, value); }

    #endregion UI

    #region Export

    /// <summary>
    /// Replacing the collection notifies only when it is a different instance. Adding or removing
    /// sizes in place raises nothing here and does not mark the icon dirty.
    /// </summary>
    private ObservableCollection<int> _iconSize = [ 16, 32, 48, 256 ];
    public ObservableCollection<int> IconSize { get => _iconSize; set => SetField(ref _iconSize, value); }

    /// <summary>
    /// The default sizes 16, 32, 48 and 256 match the Aero preset in the export dialog.
    /// </summary>
    private bool _icon16 = true;
    private bool _icon24 = false;
    private bool _icon32 = true;
    private bool _icon40 = false;
    private bool _icon48 = true;
    private bool _icon64 = false;
    private bool _icon96 = false;
    private bool _icon128 = false;
    private bool _icon256 = true;
    public bool Icon16 { get => _icon16; set => SetField(ref _icon16, value); }
    public bool Icon24 { get => _icon24; set => SetField(ref _icon24, value); }
    public bool Icon32 { get => _icon32; set => SetField(ref _icon32, value); }
    public bool Icon40 { get => _icon40; set => SetField(ref _icon40, value); }
    public bool Icon48 { get => _icon48; set => SetField(ref _icon48, value); }
    public bool Icon64 { get => _icon64; set => SetField(ref _icon64, value); }
    public bool Icon96 { get => _icon96; set => SetField(ref _icon96, value); }
    public bool Icon128 { get => _icon128; set => SetField(ref _icon128, value); }
    public bool Icon256 { get => _icon256; set => SetField(ref _icon256, value); }

    private bool _icon4bit = false;
    private bool _icon8bit = false;
    private bool _icon24bit = false;
    private bool _icon32bit = true;
    public bool Icon4Bit { get => _icon4bit; set => SetField(ref _icon4bit, value); }
    public bool Icon8Bit { get => _icon8bit; set => SetField(ref _icon8bit, value); }
    public bool Icon24Bit { get => _icon24bit; set => SetField(ref _icon24bit, value); }
    public bool Icon32Bit { get => _icon32bit; set => SetField(ref _icon32bit, value); }

    private bool _separatedIconFiles = false;
    public bool SeparatedIconFiles { get => _separatedIconFiles; set => SetField(ref _separatedIconFiles, value); }

    #endregion Export

    #region Export (Other)

    private bool _exportBmp = false;
    private bool _exportJpg = false;
    private bool _exportPng = true;
    public bool ExportBmp { get => _exportBmp; set => SetField(ref _exportBmp, value); }
    public bool ExportJpg { get => _exportJpg; set => SetField(ref _exportJpg, value); }
    public bool ExportPng { get => _exportPng; set => SetField(ref _exportPng, value); }

    /// <summary>
    /// Sizes and JPEG quality are stored as given, with no clamping here.
    /// </summary>
    private int _bitmapSize = 256;
    private int _jpegQuality = 75;
    private int _vectorSize = 256;
    public int BitmapSize { get => _bitmapSize; set => SetField(ref _bitmapSize, value); }
    public int JpegQuality { get => _jpegQuality; set => SetField(ref _jpegQuality, value); }
    public int VectorSize { get => _vectorSize; set => SetField(ref _vectorSize, value); }

    #endregion Export (Other)

    #endregion SerializableProperties

    /// <summary>
    /// The field initializer creates the default background before this body runs, so Background
    /// exists here. Hooking it here is the only way that first layer's edits reach the dirty flag.
    /// </summary>
    public Icon() => Background.PropertyChanged += Layer_PropertyChanged;

    /// <summary>
    /// Overwrites any existing file and returns true. Write failures propagate as exceptions rather
    /// than returning false.
    /// </summary>
    public bool SaveToSvg(string file, double size = 0)
    {
        System.IO.File.WriteAllText(file, GenerateSvgContent(size));
        return true;
    }
    /// <summary>
    /// CanvasSize is the design size. A positive size scales every coordinate, corner radius and
    /// font size by size / CanvasSize: if CanvasSize were 64, size 256 would give scale 4. Zero or
    /// a negative size keeps scale 1.
    /// </summary>
    private string GenerateSvgContent(double size = 0)
    {
        double sz = (double)Application.Current.FindResource("CanvasSize");
        double scale = 1;
        if (size > 0)
        {
            scale = size / sz;
            sz = size;
        }
        // The invariant culture keeps decimal points in the numbers. The clip path is a rounded
        // square of the output size, applied to block rects through class b and to the other
        // shapes through their clip-path attribute.
        StringBuilder sb = new(string.Create(CultureInfo.InvariantCulture,
$$"""
<svg xmlns="http://www.w3.org/2000/svg" width="{{sz}}" height="{{sz}}" viewBox="0 0 {{sz}} {{sz}}">
  <defs>
    <clipPath id="clip">
      <rect x="0" y="0" rx="{{Background.CornerRadius * scale}}" ry="{{Background.CornerRadius * scale}}" width="{{sz}}" height="{{sz}}" />
    </clipPath>
  </defs>
  <style>
    rect.b {
      clip-path: url(#clip);
      shape-rendering: crispEdges;
  }
  </style>

"""));
        foreach (Layer layer in Layers)
        {
            sb.AppendLine($"<!-- {layer.LayerName} -->");
            switch (layer)
            {
                case BackgroundLayer L:
                    sb.AppendLine(CultureInfo.InvariantCulture, $"  <rect x=\"0\" y=\"0\" rx=\"{Background.CornerRadius * scale}\" ry=\"{Background.CornerRadius * scale}\" width=\"{sz}\" height=\"{sz}\" fill=\"{L.Brush.ToSvgColor()}\" clip-path=\"url(#clip)\" />");
                    break;
                case BlockLayer L:
                    // A block layer draws on a grid of BlockCount cells per side, each sz /
                    // BlockCount wide, so 256 / 16 gives 16 units.
                    sb.AppendLine(L.Blocks.ToSvgString(L.BlockCount, sz / L.BlockCount, L.Brush.ToSvgColor(), "b"));
                    break;
                case TextLayer L:
                    // The text is XML-escaped, and empty text writes no element. SVG places text
                    // by its baseline, so y is moved down from Y by 11/12 of the scaled font size,
                    // which adds 33 for size 36 at scale 1.
                    string text = System.Security.SecurityElement.Escape(L.Text);
                    double fs = L.TextSize * scale * 11 / 12;
                    if (text.Length > 0)
                        sb.AppendLine(CultureInfo.InvariantCulture, $"  <text x=\"{L.X * scale}\" y=\"{(L.Y * scale + fs)}\" font-family=\"{L.TextFont}\" font-size=\"{L.TextSize * scale}\" font-style=\"{L.TextStyle}\" font-weight=\"{L.TextWeight}\" fill=\"{L.Brush.ToSvgColor()}\" clip-path=\"url(#clip)\">{text}</text>");
                    break;
                // Any new Layer subclass needs a case here, or SVG export throws.
                default:
                    throw new NotImplementedException("Unsuppoerted layer: " + layer.GetType());
            }
        }
        sb.AppendLine("</svg>");
        return sb.ToString();
    }

    /// <summary>
    /// Serializes through the implicit Icon-to-Setting conversion using the Meta.Default.Setting
    /// type info. Only after a successful write are File and Name updated. Any exception returns
    /// false and leaves File unchanged.
    /// </summary>
    public static bool Save(string file, Icon o)
    {
        try
        {
            string json = JsonSerializer.Serialize<Setting>(o, Meta.Default.Setting);
            System.IO.File.WriteAllText(file, json);
            o.File = file;
            return true;
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// Returns null when the file is missing, the JSON is invalid or null, the format is newer than
    /// Setting.CurrentFormat, the format is an older one other than 1.0, or any exception occurs. A
    /// 1.0 file is read again by CompatibilityHelpers.V1_0.Load.
    /// </summary>
    public static Icon? Load(string file)
    {
        try
        {
            if (!System.IO.File.Exists(file))
                return null;
            Setting? o = JsonSerializer.Deserialize(System.IO.File.ReadAllText(file), Meta.Default.Setting);
            if (o is null)
                return null;
            if (o.Format != Setting.CurrentFormat)
            {
                if (o.Format > Setting.CurrentFormat)
                    return null;
                // Only major and minor are compared, so every 1.0 revision takes the compatibility
                // path.
                if ($"{o.Format.Major}.{o.Format.Minor}" == "1.0")
                    o = Settings.CompatibilityHelpers.V1_0.Load(file);
                else
                    return null;
                if (o is null)
                    return null;
            }
            // The implicit Setting-to-Icon conversion builds the view model. Setting File then
            // updates Name without marking the icon dirty.
            Icon i = o;
            i.File = file;
            return i;
        }
        catch
        {
            return null;
        }
    }
}
