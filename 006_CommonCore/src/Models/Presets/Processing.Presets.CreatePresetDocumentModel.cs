/*
 * Builds a preview document for looks from an existing image document. The processor state is
 * copied inside a PauseOperation queued on the original's processing manager, using the size from
 * the preview size model. The copy comes back as CopyProcessorData, which holds a processor, its
 * layer wrappers and a crop setting. From that data come a new Preview-type Processing, new image
 * storage and one Layer per wrapper. The first layer's image becomes the document's source image
 * and the last layer becomes current. A null copy is reported as cancellation.
 */
namespace Common.Core.Models.Presets
{
    using System;
    using System.Threading;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;

    using Common.Core.Containers;
    using MiplWrapper;

    using Common.Core.Interfaces;
    using Common.Core.Interfaces.Filters;
    using Common.Core.Interfaces.Presets;
    using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
    using Common.Core.Managers;
    using Common.Core.Managers.SpecialProcessing;
    using Common.Core.Models.Document;
    using Common.Core.Models.Image;
    using Common.Core.Models.Presets.Models;

    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Interfaces.Image;
    using Common.Core.Operations;
    using Common.Core.Processing;
    using System.Collections.Generic;
    using Common.Core.DataModels;

    /// <summary>
    /// Create document from current image. It contains all layers with filters.
    /// </summary>
    public class CreatePresetDocumentModel : ICreatePresetDocumentModel
    {
        /// <summary>
        /// Passed into the ImageState and into every Layer this class creates.
        /// </summary>
        private readonly IImageSizeCalculator _imageSizeCalculator;

        /// <summary>
        /// Supplies the preview size used when the processor is copied for looks.
        /// </summary>
        private readonly IPreviewPresetSizeModel _sizeModel;

        /// <summary>
        /// Initialize model for create looks document for preview on screen
        /// </summary>
        /// <param name="sizeModel">size model for looks preview</param>
        public CreatePresetDocumentModel(
            IImageSizeCalculator imageSizeCalculator, IPreviewPresetSizeModel sizeModel)
        {
            _imageSizeCalculator = imageSizeCalculator;
            _sizeModel = sizeModel;
        }

        /// <summary>
        /// clone document with original and layers +  filters, but no initialized document inside
        /// </summary>
        public async Task<IImageDocument> CloneDocumentAsync(IImageDocument original, 
            Prism.Events.IEventAggregator eventAggregator, IFiltersGroupFactory filtersGroupFactory, CancellationToken token)
        {
            // The processor copy runs on the original's processing queue; see
            // GetCopyProcessingForLooks.
            CopyProcessorData data = await GetCopyProcessingForLooks(original, token).ConfigureAwait(false);

            // A null result is treated as cancellation. The caller's own cancellation exception
            // wins if its token is set; otherwise one with this message is thrown.
            if (data == null)
            {
                token.ThrowIfCancellationRequested();
                throw new OperationCanceledException("Copy of Processing was null, possibly due to CloneDocument operation has been cancelled.");
            }

            // Wraps the copied processor in a new Processing of Preview type with the app's
            // processing settings, so the new document does not share the original's processing.
            var processingManager = new SimpleProcessingManager(new Processing(data?.Processor, ProcessingTypeEnum.Preview, AppStorages.AppSettings.ProcessingSettings));
            // The first wrapper's layer image becomes the document's base image, so the copied
            // data must hold at least one layer.
            var layerWrapper = data.Layers.FirstOrDefault();
            var originalLayerMiplImage = data.Processor.GetLayerMiplImage(layerWrapper.Layer.GetId());

            var imageStorage = new ImageStorage
            {
                ImageState = new ImageState(_imageSizeCalculator, eventAggregator),
                ImageInfo = new DataModels.ImageInfo()
            };

            imageStorage.ImageState.SetImageLoadState(new DataModels.ImageLoadState());
            // The size comes from the copied layer image, not from the original document's
            // ImageInfo.
            imageStorage.ImageInfo.ImageSize = originalLayerMiplImage.GetSize();
            // Null when the copied data has no crop setting, which leaves the storage without a
            // crop.
            imageStorage.CropAdjustment = GetCropAdjustment(data.cropSetting);
            var flipRotate = GetFlipRotateInfo(original);
            imageStorage.UpdateImageSize(flipRotate);

            // Uses the caller's token together with the original's cache manager and Guid.
            var document = new PreviewImageDocument(originalLayerMiplImage, processingManager, original.CacheManager, imageStorage, original.Guid, token);

            var layers = CopyLayers(data, filtersGroupFactory);

            document.Layers = layers;
            // The last copied layer becomes current, unlike the preview clone path, which matches
            // by ID; null when there are no layers.
            document.CurrentLayer = layers.LastOrDefault();

            // Checked after the document is built, so a cancel that arrives during construction
            // surfaces as an exception instead of a returned document.
            original.CancellationToken.ThrowIfCancellationRequested();
            token.ThrowIfCancellationRequested();

            return document;
        }

        /// <summary>
        /// Makes one Layer per wrapper, in wrapper order. Each Layer reuses the wrapper's ID and
        /// takes the processor's image for that ID. Both name strings are empty and the three
        /// boolean flags are fixed at false, true, false for every copy.
        /// </summary>
        private List<ILayer> CopyLayers(CopyProcessorData data, IFiltersGroupFactory filtersGroupFactory)
        {
            List<ILayer> copy = new List<ILayer>();
            foreach (var layer in data.Layers.ToList())
            {
                var layerMiplImage = data.Processor.GetLayerMiplImage(layer.Layer.GetId());
                copy.Add(new Layer(layer.Layer.GetId(), string.Empty, string.Empty,
                    filtersGroupFactory, _imageSizeCalculator, layerMiplImage, false, true, false));
            }

            return copy;
        }

        /// <summary>
        /// Copies angle, location and size into a new CropAdjustment; returns null when there is no
        /// crop setting.
        /// </summary>
        private DataModels.CropAdjustment GetCropAdjustment(CropSettingWrapper cropSetting)
        {
            DataModels.CropAdjustment cropAdjustment = null;

            if (cropSetting != null)
            {
                cropAdjustment = new DataModels.CropAdjustment();
                cropAdjustment.CropAngle = cropSetting.CropAngle;
                cropAdjustment.CropLocation = cropSetting.CropLocation;
                cropAdjustment.CropSize = cropSetting.CropSize;
            }

            return cropAdjustment;
        }

        /// <summary>
        /// Returns a new FlipRotateInfo with the original's angle and flip flags, so the copy never
        /// holds the original's instance. Falls back to a default when the original, its storage or
        /// its flip/rotate info is null.
        /// </summary>
        private Infrastructure.Models.FlipRotate.FlipRotateInfo GetFlipRotateInfo(IImageDocument original)
        {
            if (original?.ImageStorage?.FlipRotateInfo != null)
            {
                return new Infrastructure.Models.FlipRotate.FlipRotateInfo(
                    original.ImageStorage.FlipRotateInfo.Angle,
                    original.ImageStorage.FlipRotateInfo.FlipVertical,
                    original.ImageStorage.FlipRotateInfo.FlipHorizontal);
            }

            return new Infrastructure.Models.FlipRotate.FlipRotateInfo();
        }

        /// <summary>
        /// Queues the copy on the original's processing manager. The processing settings and
        /// preview size are read inside the operation, so they reflect the values at run time
        /// rather than at enqueue time. Returns whatever the queue yields, which may be null.
        /// </summary>
        private async Task<CopyProcessorData> GetCopyProcessingForLooks(IImageDocument original, CancellationToken token)
        {
            // Checked before queuing, so nothing is enqueued once either token is cancelled.
            original.CancellationToken.ThrowIfCancellationRequested();
            token.ThrowIfCancellationRequested();
            var operation = new PauseOperation<CopyProcessorData>(processing =>
            {
                IProcessingSettings settings = AppStorages.AppSettings.ProcessingSettings;
                Size previewSize = _sizeModel.GetPreviewSize();
                return original.ProcessingManager.CloneProcessingForLookProcessor(processing,
                    previewSize,
                    settings);
            });

            return await original.ProcessingManager.EnqueueOperationMainAsync(operation).ConfigureAwait(false);
        }
    }
}
