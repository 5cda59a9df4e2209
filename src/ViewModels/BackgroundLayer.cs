/*
 * A black layer named "Background" whose corner radius defaults to 12 and notifies only on a real
 * change.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace JIconMaker.ViewModels;

internal class BackgroundLayer : Layer
{
	public BackgroundLayer() : base(Colors.Black)
	{
		LayerName = "Background";
	}

	private double _cornerRadius = 12;
	public double CornerRadius
	{
		get => _cornerRadius;
		set
		{
			if (_cornerRadius == value) return;
			_cornerRadius = value;
			OnPropertyChanged();
		}
	}
}
