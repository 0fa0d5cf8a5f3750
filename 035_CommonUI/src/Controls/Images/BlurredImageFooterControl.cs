/*
 * Content control with a XAML part, defined through InitializeComponent. It exposes a footer
 * template and an image source as dependency properties. Once loaded, it publishes a rectangle
 * covering its own declared size through the protected ControlRect property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common.UI.Controls.Images;

public partial class BlurredImageFooterControl : ContentControl
{
    #region Public properties
    public static readonly DependencyProperty FooterControlTemplateProperty = DependencyProperty.Register(
        nameof(FooterControlTemplate),
        typeof(ControlTemplate),
        typeof(BlurredImageFooterControl),
        new PropertyMetadata(null));

    public ControlTemplate FooterControlTemplate 
    {
        get => (ControlTemplate)GetValue(FooterControlTemplateProperty);

        set => SetValue(FooterControlTemplateProperty, value);
    }

    public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(
        nameof(ImageSource),
        typeof(ImageSource),
        typeof(BlurredImageFooterControl),
        new PropertyMetadata(null));

    public ImageSource ImageSource 
    {
        get => (ImageSource)GetValue(ImageSourceProperty);

        set => SetValue(ImageSourceProperty, value);
    }

    /// <summary>
    /// Protected and settable only from inside the class, so the rectangle can be bound to but not
    /// assigned by callers.
    /// </summary>
    protected static readonly DependencyProperty ControlRectProperty = DependencyProperty.Register(
        nameof(ControlRect),
        typeof(Rect),
        typeof(BlurredImageFooterControl),
        new PropertyMetadata(new Rect()));

    protected Rect ControlRect
    {
        get => (Rect)GetValue(ControlRectProperty);

        private set => SetValue(ControlRectProperty, value);
    }
    #endregion

    public BlurredImageFooterControl()
    { 
        InitializeComponent();

        Loaded += OnLoaded;
    }

    /// <summary>
    /// Width and Height are the declared sizes, not the measured ones. If they are left unset, WPF
    /// reports them as NaN and the rectangle's size is NaN too. The value is computed once on
    /// Loaded and not refreshed after later size changes.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
        => ControlRect = new Rect(new Point(0, 0), new Size(Width, Height));
}
