/*
 * A crop toolbar that creates its own L3CropToolbarViewModel as DataContext on construction. It
 * also exposes a BlurContainer dependency property through which a host can hand it a UI element.
 */
using Common.Crop.ViewModels;
using Common.Infrastructure;

using System.Windows;
using System.Windows.Controls;

namespace Common.Crop.Views;

public partial class CropToolbarAuroraView
{
    #region Constructor

    public CropToolbarAuroraView()
    {
        InitializeComponent();

        LoadDataContext();
    }

    private void LoadDataContext()
    {
        L3CropToolbarViewModel viewModel = new();

        DataContext = viewModel;
    }

    #endregion

    #region BlurContainer Property

    public UIElement BlurContainer
    {
        get => (UIElement)GetValue(BlurContainerProperty);
        set => SetValue(BlurContainerProperty, value);
    }
    /// <summary>
    /// Registered with a null default and no change callback, so this class does nothing when the
    /// value changes.
    /// </summary>
    public static readonly DependencyProperty BlurContainerProperty = DependencyProperty.Register(nameof(BlurContainer), typeof(UIElement), typeof(CropToolbarAuroraView), new UIPropertyMetadata(null));

    #endregion
}
