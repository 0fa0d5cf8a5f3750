/*
 * Shows a color derived from three dependency properties: hue, saturation and lightness. A change
 * to any of them runs one shared static callback. That callback reads all three current values,
 * passes them to ColorsHelper.ConvertHSLtoRGB and writes the result into DisplayColor, so
 * DisplayColor is derived state rather than an input. The static constructor redirects default
 * style lookup to this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Filters.Helpers;

namespace Common.Filters.UserControls
{
    /// <summary>
    /// Converts HSL values 0-1 by 0-1 by 0-1 to an RGB color.
    /// </summary>
    public class EffectColorbox : Border
    {
        #region "Properties"

        /// <summary>
        /// All three components use OnColorComponentPropertyChanged; WPF calls it only when a value
        /// actually changes, so assigning the same Hue again recomputes nothing.
        /// </summary>
        public static readonly DependencyProperty HueProperty =
            DependencyProperty.Register("Hue", typeof(double),
                typeof(EffectColorbox), 
                new PropertyMetadata(0.0, OnColorComponentPropertyChanged));
        public double Hue
        {
            get => (double)GetValue(HueProperty);
            set => SetValue(HueProperty, value);
        }

        public static readonly DependencyProperty SaturationProperty =
            DependencyProperty.Register("Saturation", typeof(double),
                typeof(EffectColorbox), 
                new PropertyMetadata(0.0, OnColorComponentPropertyChanged));
        public double Saturation
        {
            get => (double)GetValue(SaturationProperty);
            set => SetValue(SaturationProperty, value);
        }

        public static readonly DependencyProperty LightnessProperty =
                        DependencyProperty.Register("Lightness", typeof(double),
                            typeof(EffectColorbox), 
                            new PropertyMetadata(0.0, OnColorComponentPropertyChanged));
        public double Lightness
        {
            get => (double)GetValue(LightnessProperty);
            set => SetValue(LightnessProperty, value);
        }

        /// <summary>
        /// Defaults to Colors.Black rather than a converted value; the components' 0.0 defaults
        /// never fire the callback, so DisplayColor stays Black until one of them changes.
        /// </summary>
        public static readonly DependencyProperty DisplayColorProperty =
            DependencyProperty.Register("DisplayColor", typeof(Color),
                typeof(EffectColorbox), 
                new PropertyMetadata(Colors.Black));
        public Color DisplayColor
        {
            get => (Color)GetValue(DisplayColorProperty);
            set => SetValue(DisplayColorProperty, value);
        }

        #endregion

        #region "Constructor/overrides"

        static EffectColorbox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EffectColorbox), 
                new FrameworkPropertyMetadata(typeof(EffectColorbox)));
        }

        private static void OnColorComponentPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Guards the cast; these callbacks are registered on this type's properties, so
            // subclasses also pass.
            if (!(sender is EffectColorbox self))
            {
                return;
            }

            // All three values are read fresh, so changing Hue from 0 to 0.5 converts (0.5,
            // current Saturation, current Lightness).
            double h = self.Hue;
            double s = self.Saturation;
            double l = self.Lightness;
            Color c = ColorsHelper.ConvertHSLtoRGB(h, s, l);
            // SetCurrentValue leaves any binding or style source on DisplayColor in place, whereas
            // SetValue would replace a binding with a local value.
            self.SetCurrentValue(DisplayColorProperty, c);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        #endregion
    }
}
