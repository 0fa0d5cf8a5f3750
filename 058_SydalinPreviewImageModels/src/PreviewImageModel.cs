using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.EventArgs;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Services;
using Sydalin.DAM.Core.Storages;
using MiplWrapper;
using Prism.Events;
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Models;
using Common.Infrastructure.Extensions;
using Size = System.Drawing.Size;

namespace Sydalin.PreviewImage.Models
{
    /// <summary>
    /// The main model of the widget of the preview image.
    /// </summary>
    public class PreviewImageModel
    {
        /// <summary>
        /// The manager that holds the task queue.
        /// </summary>
        private readonly ITaskManager _taskManager;

        /// <summary>
        /// The manager that processes the rendering of the image.
        /// </summary>
        private readonly IRenderManager _renderManager;

        /// <summary>
        /// Aggregator for all events in application.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Manager of previews. Stores image caches and generates previews.
        /// </summary>
        private readonly IPreviewManager _previewManager;

        /// <summary>
        /// Service for predictive loading of preview.
        /// </summary>
        private readonly PreviewPredictionService _previewPredictionService;

        /// <summary>
        /// The token triggers when a task needs to be canceled.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// The unique image guid requested for update.
        /// </summary>
        private string _previewRequestedGuid;

        /// <summary>
        /// Event triggered when a preview for one of the specified images changes.
        /// The first parameter is the updated preview.
        /// The second parameter is the size of the image (since the camera may rotate it).
        /// </summary>
        public Action<IPreviewImage, Size> SingleImagePreviewUpdated;

        /// <summary>
        /// The event triggered when the ImageModel object changes.
        /// </summary>
        public Action SelectedImageModelChanged;

        /// <summary>
        /// Supplies the current view size when image state is rebuilt in LoadModel.
        /// </summary>
        public Func<System.Windows.Size> GetSizeView;

        /// <summary>
        /// The model of the currently selected image.
        /// </summary>
        public IDAMImageModel SelectedModel { get; private set; }

        /// <summary>
        /// All the required information for the currently loaded preview.
        /// </summary>
        private IImagePreviewDataModel _currentArgs;

        public PreviewImageModel(IPreviewManager previewManager, IRenderManager renderManager, ITaskManager taskManager,
            PreviewPredictionService previewPredictionService, DAMStorage storage) {
            _previewManager = previewManager.OrThrowIfNull(nameof(previewManager));
            _previewPredictionService =
                previewPredictionService.OrThrowIfNull(nameof(previewPredictionService));
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _taskManager = taskManager.OrThrowIfNull(nameof(taskManager));

            SelectedModel = storage.SelectedModel;

            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged);
        }

        /// <summary>
        /// Does nothing when the same image was already requested and its edit state hash matches
        /// the loaded preview. A changed hash forces a reload for the same image.
        /// </summary>
        public async Task RequestPreviewAsync() {
            if (SelectedModel == null) {
                return;
            }

            if (SelectedModel.Guid == _previewRequestedGuid &&
                SelectedModel.CurrentState?.Hash == _currentArgs?.StateHash) {
                return;
            }

            // A cached preview no larger than 900 px is shown at once, and sharper previews arrive
            // later through the prediction callback.
            var model = SelectedModel;
            var preview = await _previewManager.GetEqualOrLesserPreviewFromMemoryCacheAsync(
                model, PreviewSizeEnum.Size900Px);
            if (!ReferenceEquals(SelectedModel, model)) {
                return;
            }

            UpdatePreview(preview);

            _previewPredictionService.GetPreviewsWithPrediction(model, preview,
                OnSingleImagePreviewUpdated);

            // The guid is recorded only after the request is issued, so an exception earlier
            // leaves it open for a retry.
            _previewRequestedGuid = model.Guid;
        }

        public void LoadModel() {
            var imageSize = GetImageSize(SelectedModel);
            var viewSize = GetSizeView.Invoke();
            _renderManager.ImageState.UpdateImageState(
                imageSize, viewSize, true,
                new FlipRotateInfo());
        }

        /// <summary>
        /// The view is updated only while the View module is active, but the small mipl preview is
        /// requested in every module.
        /// </summary>
        private async void OnSelectedImageModelChanged(SelectedImageChangedParameters imageChangedParameters) {
            SelectedModel = imageChangedParameters?.SelectedModel;

            if (NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.View)) {
                LoadModel();
                // A preview passed with the selection is shown directly and skips the cache
                // lookup.
                if (imageChangedParameters?.CurrentPreview != null) {
                    var imageSize = GetImageSize(SelectedModel);
                    SingleImagePreviewUpdated?.Invoke(imageChangedParameters.CurrentPreview, imageSize);
                }
                else {
                    await RequestPreviewAsync();
                }

                SelectedImageModelChanged?.Invoke();
            }

            RequestMiplImagePreview();
        }

        /// <summary>
        /// Triggers when a preview changes.
        /// </summary>
        private void OnSingleImagePreviewUpdated(IImagePreviewDataModel args) {
            var preview = args.Preview;
            if (preview == null) {
                return;
            }

            if (SelectedModel?.Guid != args.ImageGuid) {
                return;
            }

            // A smaller preview of the same state arriving after a larger one is ignored, so a
            // late low-resolution result cannot replace a sharper one. A different state hash
            // always replaces it.
            if (_currentArgs != null && _currentArgs?.PreviewSize > args.PreviewSize &&
                _currentArgs?.StateHash == args.StateHash) {
                return;
            }

            UpdatePreview(args);

            // The color context update runs only for the shown preview, and its continuation
            // shows it again only while it is still the current one.
            preview.UpdateColorContextAsync().ContinueWith(_ => {
                if (ReferenceEquals(_currentArgs, args)) {
                    OnUpdateColorContext(preview);
                }
            });
        }

        /// <summary>
        /// Updates the current preview.
        /// </summary>
        /// <param name="previewDataModel">Preview data model.</param>
        private void UpdatePreview(IImagePreviewDataModel previewDataModel) {
            _currentArgs = previewDataModel;

            // An empty preview size falls back to the model's cropped or full size.
            var previewSize = previewDataModel?.CurrentImageSize ?? Size.Empty;
            var imageSize = previewSize == Size.Empty ? GetImageSize(SelectedModel) : previewSize;

            // Image state is rebuilt only when the pixel size changes, so the current pan and zoom
            // survive a same-size sharper preview.
            if (imageSize != _renderManager.ImageState.ImageStateInfo.ImagePixelSize) {
                _renderManager.ImageState.UpdateImageState(imageSize, new FlipRotateInfo());
            }

            SingleImagePreviewUpdated?.Invoke(previewDataModel?.Preview, imageSize);
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
        }

        /// <summary>
        /// Gets the size of an image without cropping.
        /// </summary>
        /// <param name="imageModel">Image model.</param>
        /// <returns>Size.</returns>
        private static Size GetImageSize(IDAMImageModel imageModel) {
            // A null model gives Size.Empty, which UpdatePreview also treats as the no-size
            // marker.
            if (imageModel == null) {
                return Size.Empty;
            }

            // The crop size wins over the original dimensions when it can be resolved.
            if (CropHelper.TryGetSize(imageModel.CurrentState?.CropInfo, out var size)) {
                return size;
            }

            return new Size(imageModel.Width, imageModel.Height);
        }

        private void OnUpdateColorContext(IPreviewImage preview) {
            var imageSize = GetImageSize(SelectedModel);
            SingleImagePreviewUpdated?.Invoke(preview, imageSize);
        }

        #region Mipl

        /// <summary>
        /// Requests the preview of the selected image via mipl
        /// and publishes it through the event aggregator.
        /// A previously requested one is canceled.
        /// </summary>
        private void RequestMiplImagePreview() {
            var imageModel = SelectedModel;

            // The earlier request is canceled even when no image is selected, so a stale thumbnail
            // is not published for a cleared selection.
            _cancellationTokenSource?.Cancel();

            if (imageModel == null) {
                return;
            }

            // A fresh token source is captured locally, so the scheduled work keeps its own token
            // after a later call replaces the field.
            var cancellationTokenSource = new CancellationTokenSource();
            _cancellationTokenSource = cancellationTokenSource;

            IMiplImage MiplPreviewQuery() {
                var miplPreview = _previewManager.GetMiplImagePreview(imageModel,
                    PreviewSizeEnum.Size120Px, cancellationTokenSource.Token);

                // The 150 px size is tried only when no 120 px preview is returned.
                return miplPreview ?? _previewManager.GetMiplImagePreview(imageModel,
                    PreviewSizeEnum.Size150Px, cancellationTokenSource.Token);
            }

            _taskManager.Schedule(
                () => {
                    var miplPreview = MiplPreviewQuery();

                    // The token travels with the published args, so receivers can see that this
                    // result was canceled.
                    var imagePreviewLoadedArgs = new ImagePreviewLoadedArgs(
                        imageModel.Guid, miplPreview, cancellationTokenSource.Token);

                    _eventAggregator.GetEvent<ImagePreviewLoaded>().Publish(imagePreviewLoadedArgs);
                }, PriorityEnum.EffectPreview, SubPriorityEnum.Low4);
        }

        #endregion
    }
}
