/*
 * Base for layer view models: a name that defaults to "New Layer", a solid brush built from the
 * constructor color, and an X/Y position. Each raises PropertyChanged only when the value really
 * changes. Unlike Icon, a layer keeps no dirty flag; Icon listens to these events and marks itself
 * dirty.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace JIconMaker.ViewModels;

internal partial class Layer(Color color, string? name = null, double x = 0, double y = 0) : INotifyPropertyChanged
{

    #region Events

    public event PropertyChangedEventHandler? PropertyChanged;
    protected void OnPropertyChanged([CallerMemberName] string? name = null)
    {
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

    #region Serializable members

    private string? _layerName = name ?? "New Layer";
    public string? LayerName { get => _layerName; set => SetField(ref _layerName, value); }

    private SolidColorBrush _brush = new(color);
    public SolidColorBrush Brush { get => _brush; set => SetField(ref _brush, value); }

    private Point _point = new(x, y);
    /// <summary>
    /// X and Y share one Point field but notify under their own names. Setting X to its current
    /// value builds an equal Point, so nothing is raised.
    /// </summary>
    public double X { get => _point.X; set => SetField(ref _point, new Point(value, _point.Y)); }

    public double Y { get => _point.Y; set => SetField(ref _point, new Point(_point.X, value)); }

    #endregion Serializable members
}
