/*
 * Code-behind for a mask pop-over view that adds a single bindable Visibility property,
 * FeatherDensityVisibility, which starts as Visible.
 */
#region

using System.Windows;

#endregion

namespace Common.UI.Controls;

/// <summary>
/// Interaction logic for MaskPopOverView.xaml
/// </summary>
public partial class MaskPopOverView
{
    #region Public dependency properties

    /// <summary>
    /// No change callback is registered, so setting the value only stores it for bindings to read.
    /// </summary>
    public static readonly DependencyProperty FeatherDensityVisibilityProperty =
       DependencyProperty.Register(nameof(MaskPopOverView.FeatherDensityVisibility), typeof(Visibility), typeof(MaskPopOverView),
           new FrameworkPropertyMetadata(Visibility.Visible));

    #endregion

    #region Public properties

    public Visibility FeatherDensityVisibility
    {
        get => (Visibility)GetValue(FeatherDensityVisibilityProperty);
        set => SetValue(FeatherDensityVisibilityProperty, value);
    }

    #endregion

    #region Constructor

    public MaskPopOverView() => InitializeComponent();

    #endregion
}
