using Common.Core.Interfaces.ImageView;
using Common.Crop.ViewModels;
using Cropping;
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

        // The crop surface is the view model's, and reports each change of its frame to it.
        if (viewModel is CropImageViewModel cropViewModel)
        {
            cropViewModel.CropInstance = CropControl;
            CropControl.Frame.Changed += () => ReportFrame(cropViewModel, CropControl.Frame);
        }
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

    /// <summary>
    /// The frame in the figures GetActualCropAdjustment reads, its angle and ratio for the toolbar.
    /// </summary>
    private static void ReportFrame(CropImageViewModel viewModel, CropFrame frame)
    {
        viewModel.CropWidthInPixel = frame.Size.Width;
        viewModel.CropHeightInPixel = frame.Size.Height;
        viewModel.CropCenterInPixel = frame.Center;
        viewModel.CropLocationInPixel = frame.Location;
        viewModel.CropAngle = frame.Angle;
        viewModel.ImageAngle = frame.Angle;
        viewModel.CropRatio = frame.Ratio;
    }
}
