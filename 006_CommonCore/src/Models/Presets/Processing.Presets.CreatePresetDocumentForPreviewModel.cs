/*
 * Builds PreviewImageDocument objects for on-screen preview, either around a given preview image
 * or as a clone of an existing document. The first path wraps the image with fresh image storage
 * and a new SimpleProcessingManager, then passes the finished document to the layers manager to
 * set up its layers. The clone path copies the processing inside a PauseOperation queued on the
 * original's processing manager. It then builds new image storage from the original's crop, image
 * info and flip/rotate values, and copies each layer. Between steps it checks both the original
 * document's token and the caller's token, so a cancel on either side stops the clone.
 */
namespace Common.Core.Models.Presets
{
    using MiplWrapper;

    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Common.Core.Containers;
    
    using Common.Core.Interfaces;
    using Common.Core.Interfaces.Filters;
    using Common.Core.Interfaces.Presets;
    using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
    using Common.Core.Managers;
    using Common.Core.Managers.Special;
    using Common.Core.Managers.SpecialProcessing;
    using Common.Core.Models.Document;
    using Common.Core.Models.Image;
    using Common.Core.Operations;
    using Common.Core.Processing;
    using Common.Infrastructure.Interfaces.Image;

    /// <summary>
    /// Create document from current image. It contains all layers with filters.
    /// </summary>
    public class CreatePresetDocumentForPreviewModel : ICreatePresetDocumentModel
    {
        /// <summary>
        /// Passed into each ImageState this class creates; no other use here.
        /// </summary>
        private readonly IImageSizeCalculator _imageSizeCalculator;

        /// <summary>
        /// Initialize model for create looks document for preview on screen
        /// </summary>
        public CreatePresetDocumentForPreviewModel(
            IImageSizeCalculator imageSizeCalculator)
        {
            _imageSizeCalculator = imageSizeCalculator;
        }

        public PreviewImageDocument CreatePreviewDocument(IMiplImage preview, SimpleLayersManager layersManager, ICacheManager cacheManager, Prism.Events.IEventAggregator eventAggregator, string imageGuid, CancellationToken cancellationToken)
        {
            // The new document gets its own ImageState and an empty ImageInfo, which the next
            // lines fill in.
            var imageStorage = new ImageStorage
            {
                ImageState = new ImageState(_imageSizeCalculator, eventAggregator),
                ImageInfo = new DataModels.ImageInfo()
            };

            imageStorage.ImageState.SetImageLoadState(new DataModels.ImageLoadState());
            // The stored size is the preview image's size, so size calculations for this document
            // work on the preview rather than on any larger source.
            imageStorage.ImageInfo.ImageSize = preview.GetSize();

            // The processing manager is built with no processing passed in, unlike the clone path
            // below, which wraps the copied processing.
            var result = new PreviewImageDocument(preview, new SimpleProcessingManager(), cacheManager, imageStorage, imageGuid, cancellationToken);

            // Layers are set up on the finished document, so InitImage sees its storage and image
            // already in place; both strings are empty and the fourth argument is null.
            layersManager.InitImage(result, string.Empty, string.Empty, null, cancellationToken);

            return result;
        }

        /// <summary>
        /// Clone document WITHOUT PROCESSOR
        /// can throw exceptions because of Initialize of PreviewImageDocument
        /// </summary>
        public async Task<IImageDocument> CloneDocumentAsync(IImageDocument original, 
            Prism.Events.IEventAggregator eventAggregator, IFiltersGroupFactory filtersGroupFactory, CancellationToken token)
        {
            // The copy is made inside a PauseOperation, so it is taken from the processing object
            // that the original's queue hands in when the operation runs. The result is an
            // IProcessing for another processor, built with the app's processing settings.
            var operation = new PauseOperation<IProcessing>(processing =>
            {
                return original.ProcessingManager.CloneProcessingForAnotherProcessor(processing,
                    AppStorages.AppSettings.ProcessingSettings);
            });
            // Checked before queuing, so nothing is enqueued if either the original document or
            // the caller has already cancelled.
            original.CancellationToken.ThrowIfCancellationRequested();
            token.ThrowIfCancellationRequested();
            var copy = await original.ProcessingManager.EnqueueOperationMainAsync(operation).ConfigureAwait(false);

            // A null copy is treated as cancellation. If the caller's token is cancelled, its own
            // OperationCanceledException is thrown; otherwise one with this message is thrown.
            if (copy == null)
            {
                token.ThrowIfCancellationRequested();
                throw new OperationCanceledException("Copy of Processing was null, possibly due to CloneDocument operation has been cancelled.");
            }

            // The copy gets its own processing manager and does not share the original's queue.
            var copyOfProcessingManager = new SimpleProcessingManager(copy);

            var copyOfImageStorage = new ImageStorage
            {
                ImageState = new ImageState(_imageSizeCalculator, eventAggregator)
            };

            copyOfImageStorage.ImageState.SetImageLoadState(new DataModels.ImageLoadState());
            original.CancellationToken.ThrowIfCancellationRequested();
            token.ThrowIfCancellationRequested();
            // The CropAdjustment object itself is shared with the original, not copied.
            copyOfImageStorage.CropAdjustment = original.ImageStorage.CropAdjustment;
            copyOfImageStorage.SetImageInfo(original.ImageStorage.ImageInfo);
            // A new FlipRotateInfo is built from the original's angle and flip flags, or a default
            // one when the original has none. This keeps the copy from holding the original's
            // instance.
            var flipRotate = original?.ImageStorage?.FlipRotateInfo == null
                ? new Infrastructure.Models.FlipRotate.FlipRotateInfo()
                : new Infrastructure.Models.FlipRotate.FlipRotateInfo(
                    original.ImageStorage.FlipRotateInfo.Angle,
                    original.ImageStorage.FlipRotateInfo.FlipVertical,
                    original.ImageStorage.FlipRotateInfo.FlipHorizontal);
            // The copy's image size is recomputed from that flip/rotate state.
            copyOfImageStorage.UpdateImageSize(flipRotate);

            original.CancellationToken.ThrowIfCancellationRequested();
            token.ThrowIfCancellationRequested();
            // Reuses the original's source image, cache manager and Guid, but takes the caller's
            // token rather than the original's.
            var document = new PreviewImageDocument(original.Original, copyOfProcessingManager, original.CacheManager, copyOfImageStorage, original.Guid, token);

            // Each layer is cloned; a clone that is not an ILayer becomes null in the list because
            // of the as cast.
            var layers = original.Layers.Select(l => l.Clone() as ILayer).ToList();

            document.Layers = layers;
            // The current layer is found by matching the original's current layer ID among the
            // clones; if none matches, CurrentLayer is null.
            document.CurrentLayer = layers.FirstOrDefault(l => l.ID == original.CurrentLayer.ID);

            return document;
        }
    }
}
