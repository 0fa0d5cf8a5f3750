/*
 * Adds two bindable image properties to a ToggleButton, one for the checked state and one for the
 * unchecked state; the class itself holds no logic that picks between them.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Common.UI.Controls
{
    /// <summary>
    /// Toggle-able ImageButton.
    /// </summary>
    public class ImageToggleButton : ToggleButton
    {
        /// <summary>
        /// DependencyProperty CheckedImageSource
        /// </summary>
        public static readonly DependencyProperty CheckedImageSourceProperty =
            DependencyProperty.Register("CheckedImageSource", typeof(ImageSource), typeof(ImageToggleButton),
                new UIPropertyMetadata(null));

        /// <summary>
        /// DependencyProperty UncheckedImageSource
        /// </summary>
        public static readonly DependencyProperty UncheckedImageSourceProperty =
            DependencyProperty.Register("UncheckedImageSource", typeof(ImageSource), typeof(ImageToggleButton),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Image to display when toggled.
        /// </summary>
        public ImageSource CheckedImageSource
        {
            // The CLR wrapper only forwards to the dependency property, and values set from
            // styles, bindings or triggers bypass it, so keep logic out of it.
            get => (ImageSource)GetValue(CheckedImageSourceProperty);
            set => SetValue(CheckedImageSourceProperty, value);
        }

        /// <summary>
        /// Image to display when untoggled.
        /// </summary>
        public ImageSource UncheckedImageSource
        {
            // Both properties default to null through their metadata until a style, binding or
            // local value sets them.
            get => (ImageSource)GetValue(UncheckedImageSourceProperty);
            set => SetValue(UncheckedImageSourceProperty, value);
        }
    }
}
