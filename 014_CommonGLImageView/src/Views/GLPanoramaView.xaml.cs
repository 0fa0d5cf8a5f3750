/*
 * Code-behind for a WPF view that registers two double dependency properties for the image viewbox
 * width and height, each starting at 0.
 */
using System.Windows;

namespace Common.GLImageView.Views;

/// <summary>
/// Interaction logic for GLPanoramaView.xaml
/// </summary>
public partial class GLPanoramaView
{
    public GLPanoramaView()
    {
        // Builds the XAML tree before any named elements are used.
        InitializeComponent();
    }

    #region Dependency Proeprties
    /// <summary>
    /// These are registered to GLPanoramaView as owner, separately from the same-named properties
    /// on GLGenerativeView.
    /// </summary>
    public static readonly DependencyProperty ImageViewboxWidthProperty = DependencyProperty.Register(nameof(ImageViewboxWidth), typeof(double), typeof(GLPanoramaView), new PropertyMetadata(0d));
    public static readonly DependencyProperty ImageViewboxHeightProperty = DependencyProperty.Register(nameof(ImageViewboxHeight), typeof(double), typeof(GLPanoramaView), new PropertyMetadata(0d));

    /// <summary>
    /// Bindings bypass these wrappers, so they should only forward to GetValue/SetValue.
    /// </summary>
    public double ImageViewboxWidth
    {
        get => (double)GetValue(ImageViewboxWidthProperty);
        set => SetValue(ImageViewboxWidthProperty, value);
    }

    public double ImageViewboxHeight
    {
        get => (double)GetValue(ImageViewboxHeightProperty);
        set => SetValue(ImageViewboxHeightProperty, value);
    }
    #endregion
}
