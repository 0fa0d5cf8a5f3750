/*
 * Keeps two bindable outputs, CurrentColor and CurrentBrush, matched to the color an
 * EffectSlider's background shows at the thumb's current value. They are computed once on attach
 * and again whenever the slider raises ValueChanged or BackgroundChanged, as both handlers call
 * UpdateProperties. A solid background is passed through, a linear gradient is sampled at the
 * slider's normalized position, and any other background, or none, yields transparent.
 */
using Common.Filters.UserControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;
using System.Windows.Media;

namespace Common.Filters.Behaviors
{
    using Brush = System.Windows.Media.Brush;

    public class EffectSliderCurrentColorBehavior : Behavior<EffectSlider>
    {
        /// <summary>
        /// Output only: UpdateProperties writes it and this class never reads it. It is a
        /// dependency property so XAML can bind to it.
        /// </summary>
        public static DependencyProperty CurrentColorProperty = DependencyProperty.Register("CurrentColor", typeof(Color), typeof(EffectSliderCurrentColorBehavior), new PropertyMetadata(default(Color)));
        public Color CurrentColor
        {
            get => (Color)GetValue(CurrentColorProperty);
            set => SetValue(CurrentColorProperty, value);
        }

        /// <summary>
        /// For a solid background this holds the slider's own brush instance; in every other case
        /// it holds a new SolidColorBrush of CurrentColor.
        /// </summary>
        public static DependencyProperty CurrentBrushProperty = DependencyProperty.Register("CurrentBrush", typeof(Brush), typeof(EffectSliderCurrentColorBehavior), new PropertyMetadata(null));
        public Brush CurrentBrush
        {
            get => (Brush)GetValue(CurrentBrushProperty);
            set => SetValue(CurrentBrushProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // Computed before subscribing, so the outputs are valid at once rather than only after
            // the first value or background change.
            UpdateProperties();

            AssociatedObject.ValueChanged += EffectSliderOnValueChanged;
            AssociatedObject.BackgroundChanged += EffectSliderOnBackgroundChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.ValueChanged -= EffectSliderOnValueChanged;
            AssociatedObject.BackgroundChanged -= EffectSliderOnBackgroundChanged;
        }

        private void EffectSliderOnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateProperties();
        }

        private void EffectSliderOnBackgroundChanged(object sender, EventArgs eventArgs)
        {
            UpdateProperties();
        }

        private void UpdateProperties()
        {
            if (AssociatedObject.Background == null)
            {
                CurrentColor = Colors.Transparent;
                CurrentBrush = new SolidColorBrush(CurrentColor);
                return;
            }

            var backgroundSolidColor = AssociatedObject.Background as SolidColorBrush;
            if (backgroundSolidColor != null)
            {
                CurrentColor = backgroundSolidColor.Color;
                CurrentBrush = backgroundSolidColor;
                return;
            }

            if (!(AssociatedObject.Background is LinearGradientBrush background))
            {
                CurrentColor = Colors.Transparent;
                CurrentBrush = new SolidColorBrush(CurrentColor);
                return;
            }

            var gsc = background.GradientStops;
            // Normalized thumb position on the same scale as stop offsets: Minimum 0, Maximum 100
            // and Value 25 give 0.25.
            var val = (AssociatedObject.Value - AssociatedObject.Minimum) / (AssociatedObject.Maximum - AssociatedObject.Minimum);
            // Starts from the outermost stops. The loop then narrows to the nearest stop below and
            // above val, comparing each stop with the current candidate, so stop order in the
            // collection does not matter.
            var minStop = gsc.First(w => w.Offset == gsc.Min(m => m.Offset));
            var maxStop = gsc.First(w => w.Offset == gsc.Max(m => m.Offset));
            foreach (var stop in gsc)
            {
                if (stop.Offset < val && stop.Offset > minStop.Offset)
                {
                    minStop = stop;
                }

                if (stop.Offset > val && stop.Offset < maxStop.Offset)
                {
                    maxStop = stop;
                }
            }

            // Linear interpolation per scRGB channel between the two bracketing stops. With stops
            // at 0, 0.5 and 1 and val 0.25, the bracket is 0 to 0.5 and each channel lands halfway
            // between those stops.
            var x = new Color
            {
                ScA = (float)((val - minStop.Offset) * (maxStop.Color.ScA - minStop.Color.ScA) / (maxStop.Offset - minStop.Offset) + minStop.Color.ScA),
                ScR = (float)((val - minStop.Offset) * (maxStop.Color.ScR - minStop.Color.ScR) / (maxStop.Offset - minStop.Offset) + minStop.Color.ScR),
                ScG = (float)((val - minStop.Offset) * (maxStop.Color.ScG - minStop.Color.ScG) / (maxStop.Offset - minStop.Offset) +  minStop.Color.ScG),
                ScB = (float)((val - minStop.Offset) * (maxStop.Color.ScB - minStop.Color.ScB) / (maxStop.Offset - minStop.Offset) + minStop.Color.ScB)
            };

            CurrentColor = x;

            CurrentBrush = new SolidColorBrush(CurrentColor);
        }
    }
}
