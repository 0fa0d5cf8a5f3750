namespace Common.Core.Managers
{
    using MiplWrapper;
    using Models.Presets;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Threading;
    using System.Windows.Media.Imaging;
    using Unity;
    using Common.Core.Interfaces;
    using Infrastructure.Extensions;
    using Infrastructure.Logics.Loggers;
    using Infrastructure.Enums;
    using Managers.Special;
    using Helpers;
    using Interfaces.Filters;
    using DataModels;
    using Models;
    using Models.Document;
    using Operations;
    using static Events.DocumentEvents;
    using DataModels.Parameters;
    using Common.Native.Models;
    using Prism.Events;
    using Infrastructure.Helpers;
    using Interfaces.Presets;
    using Models.Presets.Models;

    /// <summary>
    /// The presets manager
    /// </summary>
    /// <seealso cref="IPresetsManager" />
    /// <seealso cref="IDisposable" />
    public class PresetsManager : IPresetsManager, IDisposable
    {
        /// <summary>
        /// The number threads for processing documents
        /// </summary>
        private readonly int _countDocuments = Math.Max((PlatformHelper.ProcessorCount / 2) - 1, 1);

        /// <summary>
        /// The image size calculator
        /// </summary>
        private readonly ImageSizeCalculator _imageSizeCalculator;

        /// <summary>
        /// The event aggregator
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The model
        /// </summary>
        private readonly PresetsProcessingQueue _model;

        /// <summary>
        /// The task manager
        /// </summary>
        private readonly ITaskManager _taskManager;

        /// <summary>
        /// The room for documents copy
        /// </summary>
        private readonly List<PresetProcessingData> _presetProcessingData;

        /// <summary>
        /// The filters group factory
        /// </summary>
        private readonly IFiltersGroupFactory _filtersGroupFactory;

        /// <summary>
        /// The size model
        /// </summary>
        private readonly PreviewPresetSizeModel _sizeModel;

        /// <summary>
        /// The layers manager
        /// </summary>
        private readonly SimpleLayersManager _layersManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="PresetsManager" /> class.
        /// </summary>
        /// <param name="filterInfo">The filter information</param>
        /// <param name="workspacesList">The workspaces list</param>
        /// <param name="filtersGroupFactory">The filters group factory</param>
        /// <param name="taskManager">The task manager</param>
        /// <param name="presetProcessingModel">The preset processing model</param>
        /// <param name="imageSizeCalculator">The image size calculator</param>
        /// <param name="eventAggregator">he event aggregator</param>
        [InjectionConstructor]
        public PresetsManager(IFiltersInfo filterInfo,
            IWorkspacesList workspacesList,
            IFiltersGroupFactory filtersGroupFactory,
            ITaskManager taskManager,
            IPresetProcessingModel presetProcessingModel,
            ImageSizeCalculator imageSizeCalculator,
            IEventAggregator eventAggregator)
        {
            _imageSizeCalculator = imageSizeCalculator.OrThrowIfNull(nameof(imageSizeCalculator));
            _taskManager = taskManager.OrThrowIfNull(nameof(taskManager));
            _eventAggregator = eventAggregator;

            filterInfo.OrThrowIfNull(nameof(filterInfo));
            workspacesList.OrThrowIfNull(nameof(workspacesList));
            _filtersGroupFactory = filtersGroupFactory.OrThrowIfNull(nameof(filtersGroupFactory));

            _layersManager = new SimpleLayersManager(filterInfo, workspacesList, filtersGroupFactory, imageSizeCalculator);
            _sizeModel = new PreviewPresetSizeModel();

            // docs containers
            _presetProcessingData = new List<PresetProcessingData>();

            if (LogSettings.IsSetCountDocumentCopiesForPresets)
            {
                // A configured count overrides the processor-based default, including values below
                // one, which make CreatePresetProcessingDataList create no slots.
                _countDocuments = LogSettings.CountDocumentCopiesForPresets;
            }

            _model = new PresetsProcessingQueue(_taskManager, presetProcessingModel);
        }

        #region IPresetsManager

        /// <summary>
        /// Stops update preset preview.
        /// </summary>
        public void StopUpdatePresetPreview()
        {
            _model?.CleanQueue();
        }

        /// <summary>
        /// Determines whether [is DCP present in current filters] [the specified document].
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="layersManager">The layers manager.</param>
        /// <returns>
        ///   <c>true</c> if [is DCP present in current filters] [the specified document]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDcpPresentInCurrentFilters(IImageDocument document, ILayersManager layersManager)
        {
            var layer = document.CurrentLayer;

            // A DCP counts as present only when the current layer's DCP effect has a non-empty
            // string in OptionalData.
            return layer != null && !string.IsNullOrEmpty(layersManager.GetDcpEffect(layer.FiltersGroup, layer.IsRaw)?.OptionalData as string);
        }

        /// <summary>
        /// Adds the new preset.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="layersManager">The layers manager.</param>
        /// <param name="presetsStorage">The presets storage.</param>
        /// <param name="newPresetName">New name of the preset.</param>
        /// <param name="saveDcp">Should save DCP profiles</param>
        /// <returns>
        /// The created preset
        /// </returns>
        public IFiltersGroupDTO AddNewPreset(IImageDocument document,
            ILayersManager layersManager,
            IPresetsStorage presetsStorage,
            string newPresetName,
            bool saveDcp = true)
        {
            // Clone filters
            var layer = document.CurrentLayer;

            if (layer == null)
            {
                return null;
            }

            // The filters are cloned so the saved preset does not share state with the layer's
            // live filters.
            var clonePreset = layersManager.CloneFiltersGroupForNewPreset(document, layer.ID);

            if (clonePreset == null)
            {
                return null;
            }

            // Remove DCP profiles from new preset
            if (!saveDcp)
            {
                // DCP removal works on the clone, so the layer keeps its own profile.
                RemoveDcp(layersManager, clonePreset, layer);
            }

            // Save filters in presets
            var addedPreset = presetsStorage.AddNewPreset(newPresetName, clonePreset, layer.Opacity);

            if (addedPreset == null)
            {
                return null;
            }

            // Notify layer about successed save as new preset
            layer.PresetCreated(addedPreset);

            // Notify subscribers about changes
            var parameters = new PresetAddedParamters(addedPreset);
            // Subscribers are notified only after the storage has accepted the preset and the
            // layer has been told.
            _eventAggregator.GetEvent<PresetAdded>().Publish(parameters);

            // Return a clone of the added preset
            return addedPreset.Clone();
        }

        /// <summary>
        /// Creates the preview document.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="preview">The preview.</param>
        /// <param name="cacheManager">The cache manager.</param>
        /// <param name="guid">The unique document identifier.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public PreviewImageDocument CreatePreviewDocument(CreatePresetDocumentForPreviewModel model,
                                                          IMiplImage preview,
                                                          ICacheManager cacheManager,
                                                          string guid,
                                                          CancellationToken cancellationToken)
        {
            return model.CreatePreviewDocument(preview, _layersManager, cacheManager, _eventAggregator, guid, cancellationToken);
        }

        /// <summary>
        /// Gets the preview image. Should clone the preview document.
        /// </summary>
        /// <param name="updateDTO">The DTO.</param>
        /// <param name="document">The document.</param>
        /// <returns>
        /// preview image
        /// </returns>
        public async Task<PresetUpdateResult> GetPreviewImageAsync(PresetUpdateDTO updateDTO, IImageDocument document)
        {
            try
            {
                // This builds a one-off processing slot around the caller's document instead of
                // using the shared copies from CloneDocuments.
                var data = new PresetProcessingData(_layersManager)
                {
                    Document = document
                };

                if (updateDTO.CancellationToken.IsCancellationRequested)
                {
                    return null;
                }

                var result = await _model
                                        .GetPreviewAsync(updateDTO, data);

                return result;
            }
            catch
            {
                // Any failure, including cancellation, is reported as a null result rather than an
                // exception.
                return null;
            }
        }

        /// <summary>
        /// Gets the preview image.
        /// </summary>
        /// <param name="updateDTO">The DTO.</param>
        /// <returns>
        /// preview image
        /// </returns>
        public Task<PresetUpdateResult> GetPreviewImageAsync(PresetUpdateDTO updateDTO)
        {
            return _model.GetPreviewImageAsync(updateDTO);
        }

        /// <summary>
        /// Determines whether [is need clone] [the specified document].
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>
        ///   <c>true</c> if [is need clone] [the specified document]; otherwise, <c>false</c>.
        /// </returns>
        public bool GetNeedCloneDocument(IImageDocument document)
        {
            // The default is to clone. Reusing the copies is allowed only when slots exist, the
            // document is not cancelled, and everything compared below matches the first slot's
            // document.
            bool result = true;

            if (_presetProcessingData != null && _presetProcessingData.Any() && document != null)
            {
                if (!document.CancellationToken.IsCancellationRequested)
                {
                    var original = _presetProcessingData[0].Document;

                    // The document needs a non-null Original. Otherwise a clone is needed when
                    // there is no copy yet, the copy comes from a different original, or the crop,
                    // flip or rotation, layer IDs or current layer differ. Cancellation during the
                    // layer checks also forces a clone.
                    result = !ReferenceEquals(document.Original, null)
                        && (original == null
                        || !ReferenceEquals(document.Original, original.Original)
                        || !CompareImageInfo(original.ImageStorage, document.ImageStorage)
                        || !CompareLayers(document.Layers, original.Layers, document.CancellationToken)
                        || !CompareCurrentLayer(document.CurrentLayer, original.CurrentLayer, document.CancellationToken));
                }
            }

            return result;
        }

        /// <summary>
        /// Getting preview without any filters.
        /// </summary>
        /// <param name="image">Original image from cache</param>
        /// <returns>
        /// Image.
        /// </returns>
        public BitmapSource GetPreviewWithoutPreset(IMiplImage image)
        {
            return _sizeModel.GetImageCroppedToPreview(image);
        }

        /// <summary>
        /// Clone documents.
        /// </summary>
        /// <param name="model">Instance of <see cref="ICreatePresetDocumentModel"/>.</param>
        /// <param name="document">Source document.</param>
        /// <param name="token">Cancellation token.</param>
        public void CloneDocuments(ICreatePresetDocumentModel model, IImageDocument document, CancellationToken token)
        {
            // Old copies are queued for cleanup and new empty slots are created before any clone
            // starts.
            CreatePresetProcessingDataList();

            var commonToken = token;

            if (document != null)
            {
                foreach (var data in _presetProcessingData)
                {
                    // One clone is scheduled per slot at optional, low priority. The call returns
                    // without waiting, and each slot's Document stays null until its clone
                    // finishes.
                    _taskManager.ScheduleAsync(async () =>
                    {
                        var resultDocument = await model.CloneDocumentAsync(document, _eventAggregator, _filtersGroupFactory, commonToken)
                                                        .ConfigureAwait(false);

                        data.Document = resultDocument;

                        return resultDocument;
                    }, PriorityEnum.Optional, SubPriorityEnum.Low);
                }
            }
        }

        /// <summary>
        /// Clean document used for preview.
        /// </summary>
        /// <param name="document">Preview image document instance</param>
        public async Task CleanPreviewDocumentAsync(IImageDocument document)
        {
            var manager = document?.ProcessingManager;

            if (manager == null)
            {
                return;
            }

            // Stopping processing and cleaning the document run as an operation on the document's
            // own main queue, so they are ordered after work already queued there.
            var operation = new PauseOperation<bool>(
            _ =>
            {
                document.ProcessingManager?.StopProcessings();
                document?.CleanDocument();
                return true;
            });

            await manager.EnqueueOperationMainAsync(operation);
        }

        /// <summary>
        /// Create document clone.
        /// </summary>
        /// <param name="original">Original document.</param>
        /// <param name="sizeModel">Size model.</param>
        /// <returns>
        /// Copy of <see cref="IImageDocument"/>.
        /// </returns>
        public Task<IImageDocument> CreateDocumetCopyAsync(IImageDocument original, IPreviewPresetSizeModel sizeModel)
        {
            var model = new CreatePresetDocumentModel(_imageSizeCalculator, sizeModel);
            // This clone ignores cancellation because it is given CancellationToken.None.
            var document = model.CloneDocumentAsync(original, _eventAggregator, _filtersGroupFactory, CancellationToken.None);

            return document;
        }

        #endregion IPresetsManager

        #region Private methods

        /// <summary>
        /// Creates the preset processing data list.
        /// </summary>
        private void CreatePresetProcessingDataList()
        {
            if (_presetProcessingData != null)
            {
                // The old slots are handed to the queue for cleanup before the list is cleared, so
                // their documents are released through the queue and not simply dropped.
                _model.EnqueueCleanDocuments(_presetProcessingData);
                _presetProcessingData.Clear();
            }

            // The default slot count is half the processor count minus one, with a minimum of one.
            // For example, 8 processors give 3 slots and 2 processors give 1.
            for (int i = 0; i < _countDocuments; ++i)
            {
                var data = new PresetProcessingData(_layersManager)
                {
                    Document = null,
                    IsProcessing = false
                };

                _presetProcessingData?.Add(data);
            }

            _model.SetPresetProcessingData(_presetProcessingData);
        }

        /// <summary>
        /// Comparing states of image storages
        /// </summary>
        /// <param name="current">The current image storage</param>
        /// <param name="incoming">The incoming image storage</param>
        /// <returns>True - states are equals; otherwise False</returns>
        private static bool CompareImageInfo(IImageStorage current, IImageStorage incoming)
        {
            return CompareCropAdjustment(current, incoming) && CompareFlipRotateInfo(current, incoming);
        }

        /// <summary>
        /// Compare crop adjustment between current document document and incoming
        /// </summary>
        /// <param name="current">The current image storage</param>
        /// <param name="incoming">The incoming image storage</param>
        /// <returns>True - current crop adjustment is equals incoming</returns>
        private static bool CompareCropAdjustment(IImageStorage current, IImageStorage incoming)
        {
            // Two missing crop adjustments count as equal. A missing one on only one side counts
            // as different.
            if (current?.CropAdjustment == null)
            {
                if (incoming?.CropAdjustment == null)
                {
                    return true;
                }
            }

            if (current?.CropAdjustment == null || incoming?.CropAdjustment == null)
            {
                return false;
            }

            return current.CropAdjustment.Equals(incoming.CropAdjustment);
        }


        /// <summary>
        /// Compare flip and rotation parameters between current document document and incoming
        /// </summary>
        /// <param name="current">The current image storage</param>
        /// <param name="incoming">The incoming image storage</param>
        /// <returns>True - flip and rotation parameters of current are equal incoming</returns>
        private static bool CompareFlipRotateInfo(IImageStorage current, IImageStorage incoming)
        {
            if (current?.FlipRotateInfo == null)
            {
                if (incoming?.FlipRotateInfo == null)
                {
                    return true;
                }
            }

            if (current?.FlipRotateInfo == null || incoming?.FlipRotateInfo == null)
            {
                return false;
            }

            // Only the angle and the two flip flags are compared. Any other fields of
            // FlipRotateInfo are ignored.
            return (current.FlipRotateInfo.Angle.Equals(incoming.FlipRotateInfo.Angle))
                && (current.FlipRotateInfo.FlipVertical == incoming.FlipRotateInfo.FlipVertical)
                && (current.FlipRotateInfo.FlipHorizontal == incoming.FlipRotateInfo.FlipHorizontal);
        }

        /// <summary>
        /// Compare layers between current document document and incoming
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns></returns>
        private static bool CompareLayers(List<ILayer> x, List<ILayer> y, CancellationToken token)
        {
            var result = false;

            if (!token.IsCancellationRequested)
            {
                // Layers match only by ID and in the same order. A cancelled token counts as a
                // mismatch.
                result = x.SequenceEqual(y, new Helpers.LayerByIDComparer());
            }

            return result;
        }

        /// <summary>
        /// Compare current layer between current document document and incoming
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns></returns>
        private static bool CompareCurrentLayer(ILayer x, ILayer y, CancellationToken token)
        {
            var result = false;

            if (!token.IsCancellationRequested)
            {
                uint? xId = x?.ID;
                uint? yIds = y?.ID;
                // Both sides must have a current layer with the same ID, or both must have none.
                // HasValue keeps a missing layer from matching a layer whose ID is 0.
                result = xId.GetValueOrDefault() == yIds.GetValueOrDefault() && xId.HasValue == yIds.HasValue;
            }
    
            return result;
        }

        #region DCP methods

        /// <summary>
        /// Removes the DCP.
        /// </summary>
        /// <param name="layersManager">The layers manager.</param>
        /// <param name="clonePreset">The clone preset.</param>
        /// <param name="layer">The layer.</param>
        private static void RemoveDcp(ILayersManager layersManager, IFiltersGroupDTO clonePreset, ILayer layer)
        {
            // Get DCP effect
            var dcpEffect = layersManager.GetDcpEffect(clonePreset, layer.IsRaw);

            if (dcpEffect == null)
            {
                return;
            }

            // filename of "empty" DCP profile
            dcpEffect.OptionalData = string.Empty;

            dcpEffect.OptionalDataInfo = string.Empty;
        }
        #endregion DCP methods

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            _model.Dispose();
        }

        #endregion Private methods
    }
}
