/*
 * Drives rendering state for one image view. It owns an ImageState built with a maximum zoom of 12
 * and re-raises each of that state's change events on the dispatcher. It holds the current
 * IImageStorage and signals render start and finish, preview, load start and gallery navigation to
 * the UI. InitRender builds a new storage that shares the ImageState, makes it current and then
 * raises RenderInitialized. Until SetupRender or InitRender runs, ImageStorage is unset.
 */
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Errors;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Image;
using Prism.Events;

namespace Common.Core.Managers;

public class GenerativeRenderManager : IGenerativeRenderManager
{
    /// <summary>
    /// Passed to ImageState as its last constructor argument, after two zeros.
    /// </summary>
    private const double MaxZoomValue = 12;
    private readonly IDispatcher _dispatcher;
    private readonly IUIController _uiController;
    private readonly ImageState _imageState;
    public IImageState ImageState => _imageState;
    public IImageStorage ImageStorage { get; private set; }
    public bool IsBusy { get; set; }

    public event Action<Point>? PositionChanged;
    public event Action<double>? ScaleChanged;
    public event Action<double>? FitToScreenScaleChanged;
    public event Action<ZoomModeEnum>? ZoomModeChanged;
    public event Action<Size>? ImagesGridSizeChanged;
    public event Action<ImageStateInfo>? ImageStateInfoChanged;
    public event Action? ImageStateInfoChanging;
    public event Action? RenderInitialized;
    public event Action<bool>? RenderGLView;
    public event Action<string?, string?>? StartLoadingImage;
    public event Action<RenderImageArgs>? PreviewChanged;
    public event Action? StartNavigateFromGallery;
    public event Action? NavigatedFromGallery;
    public event Action? NavigatedToGallery;
    /// <summary>
    /// Stored on the ImageState, not on this manager.
    /// </summary>
    public double FitToScreenScaleCoefficient
    {
        get => _imageState.FitToScreenScaleCoefficient;
        set => _imageState.FitToScreenScaleCoefficient = value;
    }

    public GenerativeRenderManager(IDispatcher dispatcher, IUIController uiController, IImageSizeCalculator imageSizeCalculator, IEventAggregator eventAggregator)
    {
        _dispatcher = dispatcher;
        _uiController = uiController;
        _imageState = new ImageState(imageSizeCalculator, eventAggregator,
            0, 0, MaxZoomValue);
        // Handlers are attached right after the state is created, so no state change is missed.
        Init();
        
    }

    public void SetupRender(IImageStorage imageStorage)
    {
        // The storage is replaced as a whole; InitRender also calls this.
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
        // The new storage shares this manager's ImageState, so zoom and position changes made
        // through either one are the same state.
        var imageStorage = new ImageStorage
        {
            ImageInfo = new(),
            ImageState = ImageState
        };

        // The state is initialised and the size set before the storage becomes current.
        // RenderInitialized is raised last, so its handlers see the new storage.
        ImageState.InitImageState();
        imageStorage.SetImageSize(imageSize);
        SetupRender(imageStorage);
        RaiseRenderInitialized();
    }
    private void Init()
    {
        _imageState.PositionChanged += OnPositionChanged;
        _imageState.ScaleChanged += OnScaleChanged;
        _imageState.ZoomModeChanged += OnZoomModeChanged;
        _imageState.ImagesGridSizeChanged += OnImagesGridSizeChanged;
        _imageState.ImageStateInfoUpdating += OnImageStateInfoChanging;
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
        // State-change events use Invoke, while render start and finish, load start, preview and
        // initialisation use InvokeAsync.
        _dispatcher?.Invoke(() => action?.Invoke());
    }

    private void InvokeWithDispatcher<T>(Action<T>? action, T parameter)
    {
        _dispatcher?.Invoke(() => action?.Invoke(parameter));
    }

    public void RenderFinished()
    {
        // The InvokeAsync result is deliberately not awaited, so the caller continues without
        // waiting for the UI controller.
        _dispatcher?
            .InvokeAsync(() => _uiController.RaiseRenderFinished()).DontAwait();
    }

    public void RenderStarted()
    {
        _dispatcher?.
            InvokeAsync(() => _uiController.RaiseRenderStarted()).DontAwait();
    }

    public void SetStartLoadingImage(string? guid, string? filePath)
    {
        // When no handler is attached, nothing is queued on the dispatcher.
        if (StartLoadingImage != null)
        {
            _dispatcher?.InvokeAsync(() => StartLoadingImage.Invoke(guid, filePath));
        }
    }

    public void SetPreview(RenderImageArgs preview)
    {
        if (PreviewChanged != null)
        {
            _dispatcher?.InvokeAsync(() => PreviewChanged.Invoke(preview));
        }
    }

    private void RaiseRenderInitialized()
    {
        if (RenderInitialized != null)
        {
            _dispatcher?.InvokeAsync(() => RenderInitialized.Invoke());
        }
    }

    public void OnStartNavigateFromGallery()
    {
        // Both gallery-leaving notifications go through the dispatcher's Invoke.
        _dispatcher.Invoke(() =>
        {
            StartNavigateFromGallery?.Invoke();
        });
    }

    public void OnNavigatedFromGallery()
    {
        _dispatcher.Invoke(() =>
        {
            NavigatedFromGallery?.Invoke();
        });
    }

    public void RaiseNavigatedToGallery()
    {
        // Raised directly on the calling thread, without the dispatcher.
        NavigatedToGallery?.Invoke();
    }
}
