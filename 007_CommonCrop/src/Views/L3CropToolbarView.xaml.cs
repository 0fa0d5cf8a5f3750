/*
 * A crop toolbar that creates its own L3CropToolbarViewModel as DataContext on construction. It
 * also exposes a BlurContainer dependency property, null by default, for a host-supplied UI
 * element.
 */
using Common.Crop.ViewModels;
using Common.Infrastructure;

using System.Windows;
using System.Windows.Controls;

namespace Common.Crop.Views;

public partial class L3CropToolbarView
{

    #region Constructor

    public L3CropToolbarView()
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
    /// The owner type is L3CropToolbarView, so this registration is separate from the same-named
    /// properties of the other toolbar views.
    /// </summary>
    public static readonly DependencyProperty BlurContainerProperty = DependencyProperty.Register(nameof(BlurContainer), typeof(UIElement), typeof(L3CropToolbarView), new UIPropertyMetadata(null));

    #endregion
}
