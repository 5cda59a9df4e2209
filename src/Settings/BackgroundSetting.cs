/*
 * Converts a background layer view model to its saved setting and back, carrying the name, corner
 * radius and brush, with the brush passing through B2S and S2B.
 */
using JIconMaker.ViewModels;

namespace JIconMaker.Settings
{
    internal class BackgroundSetting : LayerSetting
    {
        public static explicit operator BackgroundSetting(BackgroundLayer o) => new()
        {
            Name = o.LayerName,
            Color = B2S(o.Brush),
            CornerRadius = o.CornerRadius,
        };

        public static explicit operator BackgroundLayer(BackgroundSetting s) => new()
        {
            Brush = S2B(s.Color),
            CornerRadius = s.CornerRadius,
            LayerName = s.Name,
        };

        public double CornerRadius { get; set; }
    }
}
