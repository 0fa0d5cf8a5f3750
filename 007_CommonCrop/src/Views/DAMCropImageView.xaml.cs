using Common.Core.Interfaces.ImageView;
using Common.Crop.ViewModels;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;

using System.Windows;

using Unity;


namespace Common.Crop.Views;

public partial class DAMCropImageView
{
    #region Constructor

    public DAMCropImageView()
    {
        InitializeComponent();
        LoadDataContext();
    }

    private void LoadDataContext()
    {
        // The view model comes from the container, so whatever is registered for
        // ICropImageViewModel is used.
        var viewModel = ApplicationEnvironment.IOContainer.Instance.Resolve<ICropImageViewModel>();

        DataContext = viewModel;
    }
    #endregion


    private void LastControl_OnLoaded(object sender, RoutedEventArgs e)
    {
        // Default settings are applied only when the resolved view model is the L3 type; other
        // types are left as they are.
        if (DataContext is L3CropImageViewModel viewModel)
        {
            viewModel.InitDefaultSettings();
        }
    }
}
