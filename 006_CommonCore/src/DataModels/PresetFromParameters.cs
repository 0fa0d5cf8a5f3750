using System.Collections.Generic;
using System.Windows.Media;

namespace Common.Core.DataModels
{
    /// <summary>
    /// This model use for MarketPlace and for export presets to MarketPlace.
    /// </summary>
    public class PresetFromParameters
    {
        /// <summary>
        /// Preset name.
        /// </summary>
        public string Name
        { get; }

        /// <summary>
        /// Dictionary with preset parameters.
        /// </summary>
        public Dictionary<string, double?> Preset
        { get; }

        /// <summary>
        /// Icon background colors.
        /// </summary>
        public System.Windows.Media.Brush Background
        { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Prsets name.</param>
        /// <param name="preset">Dictionary with parameters.</param>
        /// <param name="iconBackgroundList">Icon background list.</param>
        /// <param name="offsets">Offsets.</param>
        public PresetFromParameters(string name, Dictionary<string, double?> preset, List<string> iconBackgroundList, List<float> offsets)
        {
            Name = name;
            Preset = preset;
            // Background is built once here and is null when iconBackgroundList is null. It can be
            // replaced later through the setter.
            Background = GetBackground(iconBackgroundList, offsets);
        }

        /// <summary>
        /// This method receives a list of colors and offsets to display in a preset.
        /// </summary>
        /// <param name="colors">List of colors.</param>
        /// <param name="offsets">List of offsets</param>
        /// <returns>Brush that represents gradients.</returns>
        public static System.Windows.Media.Brush GetBackground(List<string> colors, List<float> offsets)
        {
            // Null colors give a null brush. When colors has entries, offsets must not be null.
            if (colors == null)
            {
                return null;
            }

            var gradients = new List<GradientStop>();
            for (var i = 0; i < colors.Count; i++)
            {
                // Missing offsets fall back to 0. With 3 colors and offsets [0, 0.5], the third
                // stop also lands at 0.
                var offset = 0d;
                if (offsets.Count > i)
                {
                    offset = offsets[i];
                }

                // Each string must parse as a WPF color, or ConvertFromString throws and no brush
                // is built.
                var gradient = new GradientStop((Color)ColorConverter.ConvertFromString(colors[i]), offset);
                gradients.Add(gradient);
            }

            // Absolute mapping draws the gradient straight down from y 0 to y 16 at x 8, whatever
            // size the target is. An offset of 0.5 lands at y 8.
            var result = new LinearGradientBrush(new GradientStopCollection(gradients), new System.Windows.Point(8, 0), new System.Windows.Point(8, 16))
            {
                MappingMode = BrushMappingMode.Absolute
            };
            
            return result;
        }
    }
}
