/*
 * Extends ToggleButton with two ImageSource dependency properties, one meant for the checked state
 * and one for the unchecked state. The class only stores them, so whatever template or style
 * displays the images decides between them.
 */
namespace Common.UserControls.Controls
{
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    public class ImageToggleButton : ToggleButton
    {
        /// <summary>
        /// Both properties default to null. Their wrappers go through GetValue and SetValue, so
        /// values set by bindings, styles or code are the same ones read back.
        /// </summary>
        public static readonly DependencyProperty CheckedImageSourceProperty =
            DependencyProperty.Register(
                 "CheckedImageSource",
                 typeof(ImageSource),
                 typeof(ImageToggleButton),
                 new UIPropertyMetadata(null)
            );

        public static readonly DependencyProperty UncheckedImageSourceProperty =
            DependencyProperty.Register(
                 "UncheckedImageSource",
                 typeof(ImageSource),
                 typeof(ImageToggleButton),
                 new UIPropertyMetadata(null)
            );

        public ImageSource CheckedImageSource
        {
            get { return (ImageSource)GetValue(CheckedImageSourceProperty); }
            set { SetValue(CheckedImageSourceProperty, value); }
        }

        public ImageSource UncheckedImageSource
        {
            get { return (ImageSource)GetValue(UncheckedImageSourceProperty); }
            set { SetValue(UncheckedImageSourceProperty, value); }
        }
    }
}
