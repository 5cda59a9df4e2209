/*
 * Picks the data template for a layer from application resources by its runtime type, falling back
 * to the base selector for any other item. The three templates are looked up once when the type
 * initializes, so those resource keys must exist by then.
 */
using System.Windows;
using System.Windows.Controls;

namespace JIconMaker.ViewModels;

internal class LayerTemplateSelector : DataTemplateSelector
{
    private static readonly DataTemplate BG = (DataTemplate)Application.Current.FindResource("BackgroundTemplate");
    private static readonly DataTemplate BK = (DataTemplate)Application.Current.FindResource("BlockTemplate");
    private static readonly DataTemplate TXT = (DataTemplate)Application.Current.FindResource("TextTemplate");

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is BackgroundLayer) return BG;
        if (item is BlockLayer) return BK;
        if (item is TextLayer) return TXT;
        return base.SelectTemplate(item, container);
    }
}
