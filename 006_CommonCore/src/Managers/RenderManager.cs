/*
 * Connects a processing manager to the UI. Once SetupRender has attached it, each finished render
 * result is routed by its processing type and flags into cached fit-to-screen and zoom images, a
 * histogram generator and a last-accepted render id. Every image update is announced twice through
 * the dispatcher: first as a change event carrying the image, then as a render callback that also
 * receives the result's render id. Changes raised by the owned image state are forwarded through
 * the same dispatcher. ClearRender detaches the render handlers and empties the cache, and Dispose
 * also drops the image event subscribers.
 */
using Common.Core.DataModels;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Image;
using Common.Infrastructure.Models.FlipRotate;
using Prism.Events;
using System;
using System.Threading;
using System.Windows;

namespace Common.Core.Managers
{
    public class RenderManager : IRenderManager
    {
        private readonly Common.Infrastructure.ApplicationEnvironment.IDispatcher _dispatcher;
        private readonly IUIController _uiController;
        private readonly ImageState _imageState;
        /// <summary>
        /// Id of the last accepted fit-to-screen, zoom or low-quality result, read and written
        /// through Interlocked so the 64-bit value is handled atomically. It starts at 0, so a
        /// low-quality result with id 0 or below is dropped unless its id is long.MinValue.
        /// </summary>
        private long _lastAcceptedLowResZoomRenderId;

        private IProcessingManager _processingManager;
        /// <summary>
        /// Stays the default token until SetupRender stores the caller's token.
        /// </summary>
        private CancellationToken _cancellationToken;

        /// <summary>
        /// Cached images returned by the getters. They are null until a matching result arrives and
        /// are reset by ClearCache.
        /// </summary>
        private ImageVary _imageOriginal;
        private ImageVary _imageCurrent;
        /// <summary>
        /// The zoom slots change only on full zoom paths; low-quality, part-zoom and mask results
        /// leave them as they were.
        /// </summary>
        private ImageVary _imageOriginalZoom;
        private ImageVary _imageCurrentZoom;
        private IHistogramGenerator _histogramGenerator;

        public RenderManager(Common.Infrastructure.ApplicationEnvironment.IDispatcher dispatcher, IUIController uiController, IImageSizeCalculator imageSizeCalculator,
            IEventAggregator eventAggregator)
        {
            _dispatcher = dispatcher;
            _uiController = uiController;
            // The state is created and owned here. Init must run after this line because it
            // subscribes to the state's events.
            _imageState = new ImageState(imageSizeCalculator, eventAggregator);

            Init();
        }

        #region IRenderManager implementation

        public event Action<ImageVary> ImageOriginalChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> ImageOriginalZoomChanged;
        public event Action<ImageVary> ImageCurrentZoomChanged;
        public event Action<ImageVary> ImageCurrentPartZoomChanged;
        public event Action<ImageVary> MaskZoomChanged;

        /// <summary>
        /// Unlike the events above, each callback gets the image and a render id and returns a
        /// nullable id. The public Render* methods hand that id back to their caller, while the
        /// parse path discards it.
        /// </summary>
        public Func<ImageVary, long, long?> RenderImageOriginalChanged { get; set; }
        public Func<ImageVary, long, long?> RenderImageCurrentChanged { get; set; }
        public Func<ImageVary, long, long?> RenderImageOriginalZoomChanged { get; set; }
        public Func<ImageVary, long, long?> RenderImageCurrentZoomChanged { get; set; }
        public Func<ImageVary, long, long?> RenderImageCurrentPartZoomChanged { get; set; }
        public Func<ImageVary, long, long?> RenderMaskZoomChanged { get; set; }

        public event Action<IHistogramGenerator> HistogramChanged;
        public event Action<Common.Infrastructure.Events.EventArgs.RenderPreviewPresetArgs> PresetPreviewChanged;
        public event Action<Point> PositionChanged;
        public event Action<double> ScaleChanged;
        public event Action<double> FitToScreenScaleChanged;
        public event Action<ZoomModeEnum> ZoomModeChanged;
        public event Action<bool> IsCompareVisibleChanged;
        public event Action<Size> ImagesGridSizeChanged;
        public event Action<ImageStateInfo> ImageStateInfoChanged;
        public event Action ImageUpdating;
        public event Action ImageUpdated;

        public void SetupRender(IImageStorage imageStorage, IProcessingManager processingManager,
            IFlipRotateImageService flipRotateImageService, CancellationToken cancellationToken)
        {
            ImageStorage = imageStorage.OrThrowIfNull(nameof(imageStorage));
            _processingManager = processingManager.OrThrowIfNull(nameof(processingManager));
            FlipRotateImageService = flipRotateImageService.OrThrowIfNull(nameof(flipRotateImageService));
            // Calling SetupRender twice without ClearRender in between attaches RenderFinished
            // twice, so each result would be parsed and announced twice.
            _processingManager.RenderStarted += RenderStarted;
            _processingManager.RenderFinished += RenderFinished;
            _processingManager.ImageLoadStateChanged += ImageLoadStateChanged;
            // A new MoveManager is built on every setup, sharing this manager's image state.
            MoveManager = new MoveManager(processingManager, ImageState);
            _cancellationToken = cancellationToken;
        }

        public CancellationToken GetCancellationToken()
        {
            return _cancellationToken;
        }

        public void ClearRender()
        {
            // Before SetupRender there is no processing manager, so only the cache is cleared.
            if (_processingManager != null)
            {
                _processingManager.RenderStarted -= RenderStarted;
                _processingManager.RenderFinished -= RenderFinished;
                _processingManager.ClearRender();
            }

            ClearCache();
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            // Detaches from processing and empties the cache before the image and histogram
            // subscribers are dropped. The render callbacks and the state events keep their
            // subscribers.
            ClearRender();

            ImageOriginalChanged = null;
            ImageCurrentChanged = null;
            MaskZoomChanged = null;
            ImageOriginalZoomChanged = null;
            ImageCurrentZoomChanged = null;
            HistogramChanged = null;
            ImageCurrentPartZoomChanged = null;
        }

        #endregion

        #region IRenderManager properties

        public MoveManager MoveManager { get; private set; }
        public IFlipRotateImageService FlipRotateImageService { get; private set; }
        public IImageState ImageState => _imageState;
        public IImageStorage ImageStorage { get; private set; }

        #endregion

        #region IRenderManager methods

        public ImageVary GetImageOriginal()
        {
            return _imageOriginal;
        }

        public ImageVary GetImageCurrent()
        {
            return _imageCurrent;
        }

        public ImageVary GetImageOriginalZoom()
        {
            return _imageOriginalZoom;
        }

        public ImageVary GetImageCurrentZoom()
        {
            return _imageCurrentZoom;
        }

        public long? RenderImageCurrentZoom()
        {
            // Re-renders the cached image on demand with long.MaxValue as the render id. The
            // result is null when there is no dispatcher.
            return RenderOnUIThread(RenderImageCurrentZoomChanged, _imageCurrentZoom, long.MaxValue);
        }

        public long? RenderImageOriginal()
        {
            return RenderOnUIThread(RenderImageOriginalChanged, _imageOriginal, long.MaxValue);
        }

        public long? RenderImageCurrent()
        {
            return RenderOnUIThread(RenderImageCurrentChanged, _imageCurrent, long.MaxValue);
        }

        public long? RenderImageOriginalZoom()
        {
            return RenderOnUIThread(RenderImageOriginalZoomChanged, _imageOriginalZoom, long.MaxValue);
        }

        public IHistogramGenerator GetHistogramGenerator()
        {
            return _histogramGenerator;
        }

        public void GenerateHistogram(IPreviewImage previewImage)
        {
            // A null or disposed preview leaves the current histogram and subscribers untouched.
            if (previewImage != null && !previewImage.IsDisposed)
            {
                IHistogramGenerator histogramGenerator = previewImage.GetHistogramGenerator();
                SetHistogram(histogramGenerator);
            }
        }

        public void SetImageOrientation(FlipRotateInfo flipRotateInfo)
        {
            // Only the two fit-to-screen images are flipped or rotated; zoom images are left as
            // they are, and no event is raised.
            if (flipRotateInfo != null)
            {
                _imageOriginal?.FlipRotateImage(flipRotateInfo);
                _imageCurrent?.FlipRotateImage(flipRotateInfo);
            }
        }

        public void UpdateImageStateInfo()
        {
            // ImageStateInfo is read on the calling thread when this call is made; only
            // ForceUpdateImageStateInfo runs through the dispatcher.
            InvokeWithDispatcher(ImageState.ForceUpdateImageStateInfo, ImageState.ImageStateInfo);
        }

        #endregion

        #region Private methods

        private void Init()
        {
            // Each handler below re-raises the matching image-state event through the dispatcher,
            // so this manager's subscribers run inside a dispatcher invocation.
            _imageState.PositionChanged += OnPositionChanged;
            _imageState.ScaleChanged += OnScaleChanged;
            _imageState.ZoomModeChanged += OnZoomModeChanged;
            _imageState.IsCompareVisibleChanged += OnIsCompareVisibleChanged;
            _imageState.ImagesGridSizeChanged += OnImagesGridSizeChanged;
            _imageState.ImageUpdating += OnImageUpdating;
            _imageState.ImageUpdated += OnImageUpdated;
            _imageState.FitToScreenScaleChanged += OnFitToScreenScaleChanged;
            _imageState.ImageStateInfoChanged += OnImageStateInfoChanged;
        }

        #region ImageState events

        private void OnImageStateInfoChanged(ImageStateInfo obj)
        {
            InvokeWithDispatcher(ImageStateInfoChanged, obj);
        }

        private void OnFitToScreenScaleChanged(double obj)
        {
            InvokeWithDispatcher(FitToScreenScaleChanged, obj);
        }

        private void OnImageUpdated()
        {
            InvokeWithDispatcher(ImageUpdated);
        }

        private void OnImageUpdating()
        {
            InvokeWithDispatcher(ImageUpdating);
        }

        private void OnImagesGridSizeChanged(Size obj)
        {
            InvokeWithDispatcher(ImagesGridSizeChanged, obj);
        }

        private void OnIsCompareVisibleChanged(bool obj)
        {
            InvokeWithDispatcher(IsCompareVisibleChanged, obj);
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

        #endregion

        #region render dispatcher helpers functions

        private void InvokeWithDispatcher(Action action)
        {
            // The delegate is captured when the helper is called, so handlers added before the
            // dispatcher runs the lambda are not called. A null delegate makes the lambda do
            // nothing, and a null dispatcher skips it entirely.
            _dispatcher?.Invoke(() => action?.Invoke());
        }

        private void InvokeWithDispatcher<T>(Action<T> action, T parameter)
        {
            _dispatcher?.Invoke(() => action?.Invoke(parameter));
        }

        private long? RenderOnUIThread<T>(Func<T, long, long?> render, T parameter, long renderId)
        {
            // Returns the value produced by the dispatcher invocation. With no dispatcher the
            // null-conditional yields null, and with no callback assigned the lambda itself yields
            // null.
            return _dispatcher?.Invoke(() => render?.Invoke(parameter, renderId));
        }

        #endregion

        #region RenderFinished helpers

        private void RenderFinished(IRenderResult renderResult)
        {
            try
            {
                // The UI is told the render finished before any parsing, even for null, cancelled
                // or unhandled results.
                _uiController.RaiseRenderFinished();

                // A null result, or a processing type with no case here, matches nothing and
                // changes no state.
                switch (renderResult?.ProcessingType)
                {
                    case ProcessingTypeEnum.FitToScreen:
                        ParseFitToScreenResult(renderResult);
                        break;
                    case ProcessingTypeEnum.Zoom:
                        ParseZoomResult(renderResult);
                        break;
                    case ProcessingTypeEnum.LowQuality:
                        ParseLowResult(renderResult);
                        break;
                    case ProcessingTypeEnum.CloneStamp:
                        ParseCloneAndStampResult(renderResult);
                        break;
                    case ProcessingTypeEnum.Erase:
                        ParseEraseResult(renderResult);
                        break;
                }
            }
            catch (OperationCanceledException)
            {
            }

            // Runs for handled and cancelled results alike; it is skipped only when the result is
            // null.
            renderResult?.TimeLogger.WriteLog(true);
        }

        #endregion

        #region RenderFinished events

        private void RenderStarted(IRenderSetting renderSetting)
        {
            // The render setting is not used; only the UI notification is raised.
            _uiController.RaiseRenderStarted();
        }

        #endregion

        #region ParseRenderResult

        private void ParseFitToScreenResult(IRenderResult renderResult)
        {
            if (renderResult.ProcessingType != ProcessingTypeEnum.FitToScreen)
                return;

            // A cancelled result changes nothing, including the last accepted id.
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Cancel))
                return;

            // Recording the id here also gates later low-quality results. For example, after a
            // fit-to-screen result with id 12, a low-quality result with id 11 is dropped and one
            // with id 13 is shown.
            SetLastAcceptedRenderResult(renderResult);

            // The current image is always replaced; the original image only when the Original flag
            // is set.
            SetImageCurrentFitToScreen(renderResult.ImageCurrent, renderResult.RenderID);

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Original))
                SetImageOriginalFitToScreen(renderResult.ImageOriginal, renderResult.RenderID);

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Histogram))
                SetHistogram(renderResult.HistogramGenerator);

            // With the Zoom flag, both zoom slots receive the same images as the fit-to-screen
            // slots. The original zoom slot is replaced even when the Original flag is absent.
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Zoom))
            {
                SetImageCurrentZoom(renderResult.ImageCurrent, renderResult.RenderID);
                SetImageOriginalZoom(renderResult.ImageOriginal, renderResult.RenderID);
            }
        }

        private void ParseZoomResult(IRenderResult renderResult)
        {
            if (renderResult.ProcessingType != ProcessingTypeEnum.Zoom)
                return;

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Cancel))
                return;

            SetLastAcceptedRenderResult(renderResult);

            // PartZoom takes precedence over MaskZoom. Neither of these two results is cached, so
            // only the plain zoom branch updates the current zoom slot.
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.PartZoom))
                SetImageCurrentPartZoom(renderResult.ImageCurrent, renderResult.RenderID);
            else if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.MaskZoom))
                SetMaskZoomChanged(renderResult.ImageCurrent, renderResult.RenderID);
            else
                SetImageCurrentZoom(renderResult.ImageCurrent, renderResult.RenderID);

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Original))
                SetImageOriginalZoom(renderResult.ImageOriginal, renderResult.RenderID);

            // The throw happens after the images above were already cached and announced, so they
            // stay published.
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Histogram))
                throw new Exception("only fitToScreen render histogram");
        }

        private void ParseLowResult(IRenderResult renderResult)
        {
            if (renderResult.ProcessingType != ProcessingTypeEnum.LowQuality)
                return;

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Cancel))
                return;

            // Stale low-quality results are discarded before touching any state.
            if (!CanAcceptLowResRenderResult(renderResult))
                return;

            SetLastAcceptedRenderResult(renderResult);

            // Shown through the same event and callback as a full zoom, but without updating the
            // cached current zoom image.
            SetImageCurrentLow(renderResult.ImageCurrent, renderResult.RenderID);

            // These checks run after the image was already shown, so a result with these flags is
            // displayed and then fails.
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Original))
                throw new Exception("low processig can't process original");

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Histogram))
                throw new Exception("low processig can't process histogram");
        }

        private void ParseCloneAndStampResult(IRenderResult renderResult)
        {
            if (renderResult.ProcessingType != ProcessingTypeEnum.CloneStamp)
                return;

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Cancel))
                return;

            // In this path the fit-to-screen slot takes ImagePreview, not ImageCurrent. The last
            // accepted id is not updated, so this result does not gate low-quality ones.
            SetImageCurrentFitToScreen(renderResult.ImagePreview, renderResult.RenderID);

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.PartZoom))
                SetImageCurrentPartZoom(renderResult.ImageCurrent, renderResult.RenderID);
            else
                SetImageCurrentZoom(renderResult.ImageCurrent, renderResult.RenderID);

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Original))
                SetImageOriginalZoom(renderResult.ImageOriginal, renderResult.RenderID);

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Histogram))
                throw new Exception("only fitToScreen render histogram");
        }

        private void ParseEraseResult(IRenderResult renderResult)
        {
            if (renderResult.ProcessingType != ProcessingTypeEnum.Erase)
                return;

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Cancel))
                return;

            // FitToScreen wins over PartZoom, and each returns early, so the Original flag is
            // honoured only on the plain zoom path.
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.FitToScreen))
            {
                SetImageCurrentFitToScreen(renderResult.ImageCurrent, renderResult.RenderID);
                return;
            }

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.PartZoom))
            {
                SetImageCurrentPartZoom(renderResult.ImageCurrent, renderResult.RenderID);
                return;
            }

            SetImageCurrentZoom(renderResult.ImageCurrent, renderResult.RenderID);

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Original))
                SetImageOriginalZoom(renderResult.ImageOriginal, renderResult.RenderID);
        }

        #endregion

        #region Set image helpers

        /// <summary>
        /// Every setter below follows the same order: cache first so the getters already return the
        /// new image, then the change event, then the render callback with the id.
        /// </summary>
        private void SetImageCurrentZoom(ImageVary image, long renderId)
        {
            _imageCurrentZoom = image;
            InvokeWithDispatcher(ImageCurrentZoomChanged, image);
            RenderOnUIThread(RenderImageCurrentZoomChanged, image, renderId);
        }

        /// <summary>
        /// The part zoom image is announced but not cached, so no getter returns it.
        /// </summary>
        private void SetImageCurrentPartZoom(ImageVary image, long renderId)
        {
            InvokeWithDispatcher(ImageCurrentPartZoomChanged, image);
            RenderOnUIThread(RenderImageCurrentPartZoomChanged, image, renderId);
        }

        private void SetImageCurrentLow(ImageVary image, long renderId)
        {
            InvokeWithDispatcher(ImageCurrentZoomChanged, image);
            RenderOnUIThread(RenderImageCurrentZoomChanged, image, renderId);
        }

        private void SetImageOriginalZoom(ImageVary image, long renderId)
        {
            _imageOriginalZoom = image;
            InvokeWithDispatcher(ImageOriginalZoomChanged, image);
            RenderOnUIThread(RenderImageOriginalZoomChanged, image, renderId);
        }

        private void SetImageCurrentFitToScreen(ImageVary image, long renderId)
        {
            _imageCurrent = image;
            InvokeWithDispatcher(ImageCurrentChanged, image);
            RenderOnUIThread(RenderImageCurrentChanged, image, renderId);
        }

        private void SetImageOriginalFitToScreen(ImageVary image, long renderId)
        {
            _imageOriginal = image;
            InvokeWithDispatcher(ImageOriginalChanged, image);
            RenderOnUIThread(RenderImageOriginalChanged, image, renderId);
        }

        private void SetMaskZoomChanged(ImageVary image, long renderId)
        {
            InvokeWithDispatcher(MaskZoomChanged, image);
            RenderOnUIThread(RenderMaskZoomChanged, image, renderId);
        }

        /// <summary>
        /// Unlike the image setters, the histogram has no render callback; only the event is
        /// raised.
        /// </summary>
        private void SetHistogram(IHistogramGenerator histogramGenerator)
        {
            _histogramGenerator = histogramGenerator;
            InvokeWithDispatcher(HistogramChanged, histogramGenerator);
        }

        #endregion

        #region LowResult helpers

        private bool CanAcceptLowResRenderResult(IRenderResult renderResult)
        {
            // Interlocked.Read gives an atomic 64-bit read of the shared id. long.MinValue
            // bypasses the check; any other id must be strictly greater, e.g. last 7 accepts 8 but
            // rejects 7.
            var lastResultId = Interlocked.Read(ref _lastAcceptedLowResZoomRenderId);
            return renderResult.RenderID == long.MinValue || renderResult.RenderID > lastResultId;
        }

        private void SetLastAcceptedRenderResult(IRenderResult renderResult)
        {
            long prev = _lastAcceptedLowResZoomRenderId;
            // The id is written only if the field still equals the value read just above; if it
            // changed in between, this write is dropped. The new id is not compared for size, so
            // an older zoom id can lower the stored value.
            Interlocked.CompareExchange(ref _lastAcceptedLowResZoomRenderId, renderResult.RenderID, prev);
        }

        #endregion

        /// <summary>
        /// The last accepted id is not reset here, so after a clear, low-quality results must still
        /// exceed the previous id.
        /// </summary>
        private void ClearCache()
        {
            _imageOriginal = null;
            _imageCurrent = null;
            _imageOriginalZoom = null;
            _imageCurrentZoom = null;
            _histogramGenerator = null;
        }

        #region LoadState

        private void ImageLoadStateChanged()
        {
            // The state is taken from the owned image state, since the processing manager's event
            // carries no arguments.
            ImageLoadState state = _imageState.GetImageLoadState();
            RaiseLoadStateChanged(state);
        }

        private void RaiseLoadStateChanged(ImageLoadState state)
        {
            _uiController.RaiseImageLoadStateChanged(state);
        }

        #endregion

        #endregion

        public void SetPresetPreview(Common.Infrastructure.Events.EventArgs.RenderPreviewPresetArgs args)
        {
            // Raised directly on the caller's thread, not through the dispatcher like the other
            // events.
            PresetPreviewChanged?.Invoke(args);
        }
    }
}
