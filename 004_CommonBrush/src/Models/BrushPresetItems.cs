/*
 * Builds, once, a cached list of 18 brush preset view models. They cover three sizes (76, 150,
 * 270), three softness values (0, 25, 75) and two opacities (100, 50). Each carries a preview
 * bitmap loaded from a pack URI into the Common.Brush assembly's resources. GetPresetsViewModels
 * returns the cached list, and GetPreset projects that same list down to its BrushPresetModel
 * objects. Feather is left at zero and Density at the 100 set by the BrushPresetModel constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Brush.ViewModels;
using Common.Core.Interfaces;
using Sydalin.Core.Models.Mask;

namespace Common.Brush.Models
{
    internal static class BrushPresetItems
    {
        /// <summary>
        /// Null until the first GetPresetsViewModels call, after which the same list and view-model
        /// instances are handed to every caller. A change to one preset is seen by all callers.
        /// </summary>
        private static IList<BrushPresetViewModel> _presets;
        public static IList<BrushPresetViewModel> GetPresetsViewModels()
        {
            if (_presets == null)
            {
                // Ordered by size, then opacity 100 before 50, then softness 0, 25, 75. Softness
                // and opacity are on a 0–100 scale that BrushPresetModel later maps to 0–1, and
                // size is treated there as a diameter. Each BitmapImage is created here, so all 18
                // previews load on first access.
                _presets = new List<BrushPresetViewModel>
                {
                    new BrushPresetViewModel(new BrushPresetModel{Size = 76, Softness = 0, Opacity = 100}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_1@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 76, Softness = 25, Opacity = 100}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_2@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 76, Softness = 75, Opacity = 100}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_3@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 76, Softness = 0, Opacity = 50}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_4@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 76, Softness = 25, Opacity = 50}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_5@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 76, Softness = 75, Opacity = 50}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_6@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 150, Softness = 0, Opacity = 100}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_7@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 150, Softness = 25, Opacity = 100}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_8@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 150, Softness = 75, Opacity = 100}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_9@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 150, Softness = 0, Opacity = 50}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_10@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 150, Softness = 25, Opacity = 50}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_11@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 150, Softness = 75, Opacity = 50}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_12@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 270, Softness = 0, Opacity = 100}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_13@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 270, Softness = 25, Opacity = 100}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_14@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 270, Softness = 75, Opacity = 100}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_15@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 270, Softness = 0, Opacity = 50}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_16@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 270, Softness = 25, Opacity = 50}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_17@2x.png", UriKind.Absolute))},
                    new BrushPresetViewModel(new BrushPresetModel{Size = 270, Softness = 75, Opacity = 50}){Image = new BitmapImage(new Uri("pack://application:,,,/Common.Brush;component/Resources/BrushesPresets/br_18@2x.png", UriKind.Absolute))},
                };
            }
            // Later calls skip construction and return the cached instance.
            return _presets;
        }

        public static IList<BrushPresetModel> GetPreset()
        {
            // The list is new on each call, but its items are the cached models, so editing one
            // changes the shared preset.
            return GetPresetsViewModels().Select(item => item.Model).ToList();
        }
    }
}
