/*
 * Declares the bindable state of a user control holding two bitmaps, Image and OriginalImage,
 * along with size, background, rotation and visibility values for its markup to bind to. Each
 * property is a dependency property with a CLR wrapper and no change callback, so setting one runs
 * no code in this class. The constructor only loads the markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common.ImageView.UserControls;

/// <summary>
/// Логика взаимодействия для ZoomImages.xaml
/// </summary>
public partial class ZoomImages : UserControl
{
    #region DP Properties

    /// <summary>
    /// The name passed to Register must match the CLR wrapper's name, or XAML bindings and setters
    /// will not find the property.
    /// </summary>
    public static readonly DependencyProperty ImageIsVisibleProperty =
        DependencyProperty.Register("ImageIsVisible", typeof(bool),
            typeof(ZoomImages), new UIPropertyMetadata(false));

    public bool ImageIsVisible
    {
        get => (bool)GetValue(ImageIsVisibleProperty);
        set => SetValue(ImageIsVisibleProperty, value);
    }

    /// <summary>
    /// The wrapper for this property is declared further down, beside SplitterImageIsVisible, and
    /// the registered name matches that wrapper.
    /// </summary>
    public static readonly DependencyProperty OriginalImageIsVisibleProperty =
        DependencyProperty.Register("OriginalImageIsVisible", typeof(bool),
            typeof(ZoomImages), new UIPropertyMetadata(false));

    public bool IsZoomImagesVisible
    {
        get => (bool)GetValue(IsZoomImagesVisibleProperty);
        set => SetValue(IsZoomImagesVisibleProperty, value);
    }

    public static readonly DependencyProperty IsZoomImagesVisibleProperty =
        DependencyProperty.Register("IsZoomImagesVisible", typeof(bool),
            typeof(ZoomImages), new UIPropertyMetadata(false));

    /// <summary>
    /// The default must be the double literal 0.0, because registering an int 0 for a double
    /// property throws while the type initializes.
    /// </summary>
    public static readonly DependencyProperty ControlWidthProperty =
        DependencyProperty.Register("ControlWidth", typeof(double),
             typeof(ZoomImages), new UIPropertyMetadata(0.0));

    public double ControlWidth
    {
        get => (double)GetValue(ControlWidthProperty);
        set => SetValue(ControlWidthProperty, value);
    }

    public static readonly DependencyProperty ControlHeightProperty =
        DependencyProperty.Register("ControlHeight", typeof(double),
            typeof(ZoomImages), new UIPropertyMetadata(0.0));

    public double ControlHeight
    {
        get => (double)GetValue(ControlHeightProperty);
        set => SetValue(ControlHeightProperty, value);
    }

    public static readonly DependencyProperty ImageWidthProperty =
        DependencyProperty.Register("ImageWidth", typeof(double),
            typeof(ZoomImages), new UIPropertyMetadata(0.0));

    public double ImageWidth
    {
        get => (double)GetValue(ImageWidthProperty);
        set => SetValue(ImageWidthProperty, value);
    }

    public static readonly DependencyProperty ImageHeightProperty =
        DependencyProperty.Register("ImageHeight", typeof(double),
            typeof(ZoomImages), new UIPropertyMetadata(0.0));

    public double ImageHeight
    {
        get => (double)GetValue(ImageHeightProperty);
        set => SetValue(ImageHeightProperty, value);
    }

    /// <summary>
    /// With a null default there is no bitmap until one is bound, and the getter returns null in
    /// that case despite its non-nullable type.
    /// </summary>
    public static readonly DependencyProperty ImageProperty =
        DependencyProperty.Register("Image", typeof(BitmapSource), typeof(ZoomImages),
            new UIPropertyMetadata(null));

    public BitmapSource Image
    {
        get => (BitmapSource)GetValue(ImageProperty);
        set => SetValue(ImageProperty, value);
    }

    public static readonly DependencyProperty OriginalImageProperty =
        DependencyProperty.Register("OriginalImage", typeof(BitmapSource), typeof(ZoomImages),
            new UIPropertyMetadata(null));

    public BitmapSource OriginalImage
    {
        get => (BitmapSource)GetValue(OriginalImageProperty);
        set => SetValue(OriginalImageProperty, value);
    }

    /// <summary>
    /// WPF shares one default value across all instances, so this single brush is the default for
    /// every ZoomImages that leaves BackgroundColor unset.
    /// </summary>
    public static readonly DependencyProperty BackgroundColorProperty =
        DependencyProperty.Register("BackgroundColor", typeof(SolidColorBrush),
            typeof(ZoomImages), new UIPropertyMetadata(new SolidColorBrush()));

    public SolidColorBrush BackgroundColor
    {
        get => (SolidColorBrush)GetValue(BackgroundColorProperty);
        set => SetValue(BackgroundColorProperty, value);
    }

    public static readonly DependencyProperty DummyLineWidthProperty =
        DependencyProperty.Register("DummyLineWidth", typeof(double),
            typeof(ZoomImages), new UIPropertyMetadata(0.0));

    public double DummyLineWidth
    {
        get => (double)GetValue(DummyLineWidthProperty);
        set => SetValue(DummyLineWidthProperty, value);
    }

    public bool SplitterImageIsVisible
    {
        get => (bool)GetValue(SplitterImageIsVisibleProperty);
        set => SetValue(SplitterImageIsVisibleProperty, value);
    }

    public static readonly DependencyProperty SplitterImageIsVisibleProperty =
        DependencyProperty.Register("SplitterImageIsVisible", typeof(bool),
            typeof(ZoomImages), new UIPropertyMetadata(false));

    public bool OriginalImageIsVisible
    {
        get => (bool)GetValue(OriginalImageIsVisibleProperty);
        set => SetValue(OriginalImageIsVisibleProperty, value);
    }

    public double Rotate
    {
        get => (double)GetValue(RotateProperty);
        set => SetValue(RotateProperty, value);
    }

    /// <summary>
    /// Registered without metadata, so the default is default(double), which is 0.
    /// </summary>
    public static readonly DependencyProperty RotateProperty =
        DependencyProperty.Register("Rotate", typeof(double), typeof(ZoomImages));

    #endregion DP Properties

    /// <summary>
    /// InitializeComponent must run first, so that the named elements and bindings from the markup
    /// exist before the control is used.
    /// </summary>
    public ZoomImages()
    {
        InitializeComponent();
    }
}
