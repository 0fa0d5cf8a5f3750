/*
 * A crop toolbar that creates its own CropToolbarViewModel as DataContext on construction. It also
 * exposes a BlurContainer dependency property, null by default, for a host-supplied UI element.
 */
using Common.Crop.ViewModels;
using Common.Infrastructure;

using System.Windows;
using System.Windows.Controls;

namespace Common.Crop.Views;

public partial class CropToolbarView
{
    #region Constructor

    public CropToolbarView()
    {
        InitializeComponent();

        // The DataContext is set after InitializeComponent, so bindings declared in the markup
        // resolve against the new view model.
        LoadDataContext();
    }

    private void LoadDataContext()
    {
        CropToolbarViewModel viewModel = new();

        DataContext = viewModel;
    }

    #endregion

    #region BlurContainer Property

    public UIElement BlurContainer
    {
        get => (UIElement)GetValue(BlurContainerProperty);
        set => SetValue(BlurContainerProperty, value);
    }
    public static readonly DependencyProperty BlurContainerProperty = DependencyProperty.Register(nameof(BlurContainer), typeof(UIElement), typeof(CropToolbarView), new UIPropertyMetadata(null));

    #endregion
}
