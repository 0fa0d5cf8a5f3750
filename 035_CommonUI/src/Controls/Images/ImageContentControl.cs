/*
 * Content control with a XAML part that exposes integer corner radii and a clip rectangle as
 * dependency properties. On Loaded it sets ImageClip to cover its declared Width and Height from
 * the origin.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.UI.Controls.Images;

public partial class ImageContentControl: ContentControl
{
    #region Public properties
    /// <summary>
    /// Registered as int with a default of 0, so fractional radii cannot be set.
    /// </summary>
    public static readonly DependencyProperty RadiusXProperty = DependencyProperty.Register(
        nameof(RadiusX),
        typeof(int),
        typeof(ImageContentControl),
        new PropertyMetadata(0));
    
    public int RadiusX 
    {
        get => (int)GetValue(RadiusXProperty);

        set => SetValue(RadiusXProperty, value);
    }

    public static readonly DependencyProperty RadiusYProperty = DependencyProperty.Register(
        nameof(RadiusY),
        typeof(int),
        typeof(ImageContentControl),
        new PropertyMetadata(0));
    
    public int RadiusY 
    {
        get => (int)GetValue(RadiusYProperty);

        set => SetValue(RadiusYProperty, value);
    }

    public static readonly DependencyProperty ImageClipProperty = DependencyProperty.Register(
        nameof(ImageClip),
        typeof(Rect),
        typeof(ImageContentControl),
        new PropertyMetadata(new Rect()));
    
    public Rect ImageClip
    {
        get => (Rect)GetValue(ImageClipProperty);

        set => SetValue(ImageClipProperty, value);
    }
    #endregion

    public ImageContentControl() 
    {
        InitializeComponent();

        Loaded += OnLoaded;
    }

    /// <summary>
    /// This uses the declared Width and Height, so an element without explicit sizes gets a
    /// NaN-sized clip. The clip is set once and not updated on later resizes.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
        => ImageClip = new Rect(0, 0, Width, Height);
}
