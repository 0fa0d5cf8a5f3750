/*
 * View model for the blur-center tool. It owns a PlaceBlurCenterModel and relays the center point
 * in both directions. Model pushes set CenterPoint, and the view's command sends CenterPoint back
 * as a preview or a commit. It also exposes the image grid size as ImageControlWidth and
 * ImageControlHeight. OnNavigateTo attaches to the model's events before calling NavigateTo so
 * that no center or size notification is missed, and OnNavigateFrom detaches them after
 * NavigateFrom.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Common.PlaceCenter.Models;
using Prism.Commands;
using System.Windows;

namespace Common.PlaceCenter.ViewModels;

public class PlaceBlurCenterViewModel : ObservableItem, INavigateAware
{
    private readonly PlaceBlurCenterModel _model;
    private readonly IImageViewModel _imageViewModel;

    public Point CenterPoint
    {
        get => _centerPoint;
        set => SetProperty(ref _centerPoint, value);
    }

    /// <summary>
    /// The command is created on first access and then reused.
    /// </summary>
    public DelegateCommand<bool?> ChangedCommand => _changedCommand ??= new DelegateCommand<bool?>(ChangedCommandExecute);

    public IImageView ImageView
    {
        get => _imageView;
        set => SetProperty(ref _imageView, value);
    }

    public double ImageControlWidth
    {
        get => _imageControlWidth;
        set => SetProperty(ref _imageControlWidth, value);
    }

    public double ImageControlHeight
    {
        get => _imageControlHeight;
        set => SetProperty(ref _imageControlHeight, value);
    }
    
    #region Fields

    private Point _centerPoint;
    private DelegateCommand<bool?>? _changedCommand;
    private double _imageControlWidth;
    private double _imageControlHeight;
    private IImageView _imageView;
    #endregion Fields
    #region ctor
    /// <exception cref="ArgumentNullException"> if <paramref name="imageView"/> is null.</exception>
    public PlaceBlurCenterViewModel(IRenderManager renderManager, IImageView imageView)
    {
        ImageView = imageView.OrThrowIfNull(nameof(imageView));
        _imageViewModel = imageView.ViewModel;
        _model = new PlaceBlurCenterModel(renderManager);
    }
    #endregion ctor

    private void ChangedCommandExecute(bool? isPreview)
    {
        // A null argument does nothing. True sends a preview and false sends a commit.
        if (!isPreview.HasValue)
        {
            return;
        }

        if (isPreview.Value)
        {
            // The stored CenterPoint is sent, not a value taken from the command argument.
            _model.PreviewUpdateCenterPoint(_centerPoint);
        }
        else
        {
            _model.UpdateCenterPoint(_centerPoint);
        }
    }

    private void OnSetCenterPointFromCore(Point center)
    {
        CenterPoint = center;
    }

    private IControlSettings CreateControlSettings()
    {
        // Quick and split compare are disabled here, matching the toolbar events the model
        // publishes, and the view starts at fit-to-screen.
        return new ControlSettings(null)
        {
            ControlType = Infrastructure.Enums.NavigationToViewEnum.PlaceFocalLayerToolView,
            IsCanQuickCompare = false,
            IsCanSplitCompare = false,
            StartZoomMode = Infrastructure.Enums.ZoomModeEnum.FitToScreen,
        };
    }

    private void OnImageSizeChanged(Size size)
    {
        ImageControlHeight = size.Height;
        ImageControlWidth = size.Width;
    }

    #region Implementations of INavigateAware

    public void OnNavigateTo(IImageDocument document)
    {
        // The handlers are attached before NavigateTo subscribes the model, so the first center
        // and size notifications reach this view model.
        _model.SetCenterPointFromCore += OnSetCenterPointFromCore;
        _model.ImageSizeChanged += OnImageSizeChanged;

        _model.NavigateTo();

        _imageViewModel.LoadControlSettings(CreateControlSettings());
    }

    public void OnNavigateFrom()
    {
        // The model restores the toolbar actions and releases its subscriptions before the image
        // view's control settings are reset.
        _model.NavigateFrom();

        _imageViewModel.ResetControlSettings();

        _model.SetCenterPointFromCore -= OnSetCenterPointFromCore;
        _model.ImageSizeChanged -= OnImageSizeChanged;
        _imageViewModel.PartImageZoom = null;
    }
    #endregion Implementations of INavigateAware
}
