/*
 * Lets code subscribe to Background changes of an EffectSlider through a plain event. The static
 * constructor overrides the Background property metadata for this type with a callback that raises
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Common.Filters.UserControls
{
    /// <summary>
    /// A slider for effect values that reports changes of its background.
    /// </summary>
    public class EffectSlider : Slider
    {
        public event EventHandler BackgroundChanged;

        static EffectSlider()
        {
            // Metadata overridden in the static constructor applies to every EffectSlider before
            // any instance exists.
            BackgroundProperty.OverrideMetadata(typeof(EffectSlider),
                new FrameworkPropertyMetadata(OnBackgroundPropertyChanged));
        }

        private static void OnBackgroundPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as EffectSlider)?.BackgroundChanged?.Invoke(sender, EventArgs.Empty);
        }
    }
}
