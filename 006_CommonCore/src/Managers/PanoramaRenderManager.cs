/*
 * Drives rendering state for a panorama view. It owns an ImageState built with a maximum zoom of
 * 6, re-raises that state's change events on the dispatcher, and holds the current IImageStorage.
 * InitRender builds a storage that shares the ImageState, initialises the state, sets the image
 * size and makes the storage current, and it raises no event of its own. Render start and finish
 * are passed to the UI controller without waiting for them. ImageStorage stays unset until
 * SetupRender or InitRender runs.
 */
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Errors;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using System.Windows;
using Common.Infrastructure.Interfaces.Image;
using Prism.Events;

namespace Common.Core.Managers;

public class PanoramaRenderManager : IPanoramaRenderManager
{
    /// <summary>
    /// Passed to ImageState as its last constructor argument, after two zeros.
    /// </summary>
    private const double MaxZoomValue = 6;
    private readonly IDispatcher _dispatcher;
    private readonly IUIController _uiController;
    private readonly ImageState _imageState;

    public PanoramaRenderManager(IDispatcher dispatcher, IUIController uiController, IImageSizeCalculator imageSizeCalculator, IEventAggregator eventAggregator)
    {
        _dispatcher = dispatcher;
        _uiController = uiController;
        _imageState = new ImageState(imageSizeCalculator, eventAggregator,
            0, 0, MaxZoomValue);
        // Handlers are attached right after the state is created, so no state change is missed.
        Init();
    }

    public IImageState ImageState => _imageState;
    public IImageStorage ImageStorage { get; private set; }

    public event Action<Point>? PositionChanged;
    public event Action<double>? ScaleChanged;
    public event Action<double>? FitToScreenScaleChanged;
    public event Action<ZoomModeEnum>? ZoomModeChanged;
    public event Action<Size>? ImagesGridSizeChanged;
    public event Action<ImageStateInfo>? ImageStateInfoChanged;
    public event Action? ImageStateInfoChanging;
    public event Action<bool>? RenderGLView;

    public void SetupRender(IImageStorage imageStorage)
    {
        ImageStorage = imageStorage.OrThrowIfNull(nameof(imageStorage));
    }

    public void SetRenderGLView(bool isRender)
    {
        RenderGLView?.Invoke(isRender);
    }

    public void Dispose()
    {

    }

    public void InitRender(Common.ImageProcessing.Primitives.IntSize imageSize)
    {
        // The new storage shares this manager's ImageState, so changes made through either one are
        // the same state.
        var imageStorage = new ImageStorage
        {
            ImageInfo = new(),
            ImageState = ImageState
        };

        // The state is initialised before the size is set on the storage, and the storage is made
        // current last.
        ImageState.InitImageState();
        imageStorage.SetImageSize(imageSize);
        SetupRender(imageStorage);
    }

    private void Init()
    {
        _imageState.PositionChanged += OnPositionChanged;
        _imageState.ScaleChanged += OnScaleChanged;
        _imageState.ZoomModeChanged += OnZoomModeChanged;
        _imageState.ImagesGridSizeChanged += OnImagesGridSizeChanged;
        _imageState.ImageStateInfoUpdating += OnImageStateInfoChanging;
        // Each handler below forwards its event unchanged to this manager's matching event.
        _imageState.ImageStateInfoChanged += OnImageStateInfoChanged;
        _imageState.FitToScreenScaleChanged += OnFitToScreenScaleChanged;
    }

    private void OnImageStateInfoChanged(ImageStateInfo obj)
    {
        InvokeWithDispatcher(ImageStateInfoChanged, obj);
    }

    private void OnFitToScreenScaleChanged(double obj)
    {
        InvokeWithDispatcher(FitToScreenScaleChanged, obj);
    }

    private void OnImageStateInfoChanging()
    {
        InvokeWithDispatcher(ImageStateInfoChanging);

    }

    private void OnImagesGridSizeChanged(Size obj)
    {
        InvokeWithDispatcher(ImagesGridSizeChanged, obj);
    }

    private void OnZoomModeChanged(ZoomModeEnum obj)
    {
        InvokeWithDispatcher(ZoomModeChanged, obj);
    }

    private void OnScaleChanged(double obj)
    {
        InvokeWithDispatcher(ScaleChanged, obj);
    }

    private void OnPositionChanged(Point obj)
    {
        InvokeWithDispatcher(PositionChanged, obj);
    }

    private void InvokeWithDispatcher(Action? action)
    {
        // Change events go through the dispatcher's Invoke, while render start and finish use
        // InvokeAsync.
        _dispatcher?.Invoke(() => action?.Invoke());
    }

    private void InvokeWithDispatcher<T>(Action<T>? action, T parameter)
    {
        _dispatcher?.Invoke(() => action?.Invoke(parameter));
    }

    public void RenderFinished()
    {
        // The InvokeAsync result is deliberately not awaited, so the caller continues at once.
        _dispatcher?
            .InvokeAsync(() => _uiController.RaiseRenderFinished()).DontAwait();
    }

    public void RenderStarted()
    {
        _dispatcher?.
            InvokeAsync(() => _uiController.RaiseRenderStarted()).DontAwait();
    }
}
