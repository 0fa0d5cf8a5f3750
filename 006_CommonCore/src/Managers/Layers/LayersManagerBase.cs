/*
 * Keeps an image document's layers, filters, effects and masks in step with its processing
 * pipeline. Each method first edits the in-memory model and then turns the change into a
 * ProcessingOperation for the document's ProcessingManager. Committed edits go through Enqueue or
 * EnqueueWithoutRender. While ProcessingDocumentData.CountBatchUpdateMode is above zero, these
 * hold operations in BatchUpdateQueue; EndUpdate decrements the counter and, on reaching zero,
 * flushes the queues with one render request. Preview edits go only to the low-resolution or zoom
 * queues, and awaitable queries return the task of a waitable operation on the main queue. Filters
 * form a tree under each layer's FiltersGroup, and lookups, ChangeState marking, resets and preset
 * or workspace application all recurse through SubFilters.
 */
using Common.Core.Enums;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Core.Models.Mask;
using Common.Core.Operations;
using Common.Core.Operations.Brush;
using Common.Core.Operations.CloneAndStamp;
using Common.Core.Operations.Layers;
using MiplWrapper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Converter;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using Common.Core.Operations.Helpers;
using Common.Core.Processing;
using Common.Core.Storages;
using Common.Infrastructure;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Common.Converter;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Image;
using Common.Infrastructure.Logics;
using Unity;

namespace Common.Core.Managers.Layers
{
    /// <summary>
    /// Every method takes the IImageDocument it acts on, and the instance itself keeps only the
    /// injected services and a disposed flag.
    /// </summary>
    public class LayersManagerBase
    {
        #region Fields

        /// <summary>
        /// Set by Dispose. CheckEffectDefault reads it and stops querying image-specific defaults
        /// once it is true, leaving an effect's template Default and Value as they were.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Passed into every Layer this class constructs, and used by SetFilterGroupBase to build a
        /// replacement filters group under a fresh document ID.
        /// </summary>
        private readonly IFiltersGroupFactory _filtersGroupFactory;
        /// <summary>
        /// Source of AdjustmentLayerInfo templates by FilterType. A null result makes
        /// AddFilterBase, AddInitialFilters and GetLensCorrection return null without touching the
        /// layer.
        /// </summary>
        private readonly IFiltersInfo _filtersInfo;
        /// <summary>
        /// Resolves a workspace, given either as WorkspaceInfo or as an identifier string, to the
        /// filters-group template for a layer type and raw flag.
        /// </summary>
        private readonly IWorkspacesList _workspacesList;
        /// <summary>
        /// Handed to new layers, and used by GetTransformImageProcessorSettings to replace large
        /// sizes with the fit-to-screen size.
        /// </summary>
        private readonly IImageSizeCalculator _imageSizeCalculator;
        #endregion

        /// <summary>
        /// Protected, so only a derived manager can create it. The four services are stored as
        /// given, without null checks.
        /// </summary>
        protected LayersManagerBase(IFiltersInfo filterInfo, IWorkspacesList workspacesList, IFiltersGroupFactory filtersGroupFactory, IImageSizeCalculator imageSizeCalculator)
        {
            _filtersGroupFactory = filtersGroupFactory;
            _imageSizeCalculator = imageSizeCalculator;
            _filtersInfo = filterInfo;
            _workspacesList = workspacesList;
        }

        /// <summary>
        /// Opens a batch through ProcessingDocumentData. Each call is meant to be closed by
        /// EndUpdate, EndUpdateRenderOriginal or EndUpdateWaitRenderAsync. A null document or null
        /// processing data makes the call a no-op.
        /// </summary>
        public void BeginUpdate(IImageDocument document)
        {
            document?.ProcessingDocumentData?.BeginUpdate();
        }

        public void EndUpdate(IImageDocument document)
        {
            var processingDocumentData = document?.ProcessingDocumentData;
            if (processingDocumentData != null)
            {
                // Batches nest: only the call that brings the counter to zero flushes. For
                // example, BeginUpdate twice and then EndUpdate twice flushes once, on the second
                // EndUpdate.
                processingDocumentData.CountBatchUpdateMode--;
                if (processingDocumentData.CountBatchUpdateMode == 0)
                {
                    // The low-resolution queue is handed on before the main queue, so its low
                    // render is requested first.
                    if (processingDocumentData.BatchUpdateLowQueue?.HasItems() == true)
                    {
                        RaiseLayerLowBatchOperationRequested(document, processingDocumentData.BatchUpdateLowQueue);
                    }

                    if (processingDocumentData.BatchUpdateQueue?.HasItems() == true)
                    {
                        RaiseLayerBatchOperationRequested(document, processingDocumentData.BatchUpdateQueue);
                    }

                    // Both queues are cleaned after they were handed on, so operations already
                    // flushed are not sent again by a later batch.
                    document.ProcessingDocumentData.CleanBatchUpdateQueue();
                }
            }
        }

        /// <summary>
        /// Unlike EndUpdate, this ignores nesting. It sends only BatchUpdateQueue to the main
        /// processors and returns a task that completes when the fit-to-screen render, and the zoom
        /// render if zoom processing is possible, have finished. It returns null instead of a task
        /// when the document or its processing data is null.
        /// </summary>
        internal Task<IRenderResult[]> EndUpdateWaitRenderAsync(IImageDocument document, CancellationToken cancellationToken)
        {
            var processing = document?.ProcessingDocumentData;
            if (processing != null)
            {
                // Setting the counter to zero instead of decrementing it closes every open nesting
                // level at once.
                processing.CountBatchUpdateMode = 0;

                var task = RaiseLayerBatchOperationRequestedWaitRender(document, processing.BatchUpdateQueue, cancellationToken);
                // Only the main queue is sent here; BatchUpdateLowQueue is neither flushed nor
                // cleaned by this method.
                processing.BatchUpdateQueue = null;
                return task;
            }

            return null;
        }

        /// <summary>
        /// Follows the same nesting rule as EndUpdate. However, the main batch goes straight to
        /// EnqueueOperationsAllMain and is rendered with FitToScreenAndZoomWithAutoWhiteBalance
        /// instead of Zoom, with the queue's ToString as the log message. It expects both queues to
        /// exist and leaves them uncleaned afterwards.
        /// </summary>
        public void EndUpdateRenderOriginal(IImageDocument document)
        {
            var processingDocumentData = document?.ProcessingDocumentData;
            if (processingDocumentData != null)
            {
                processingDocumentData.CountBatchUpdateMode--;
                if (processingDocumentData.CountBatchUpdateMode == 0)
                {
                    if (processingDocumentData.BatchUpdateLowQueue.HasItems())
                    {
                        RaiseLayerLowBatchOperationRequested(document, processingDocumentData.BatchUpdateLowQueue);
                    }

                    if (processingDocumentData.BatchUpdateQueue.HasItems())
                    {
                        document.ProcessingManager.EnqueueOperationsAllMain(processingDocumentData.BatchUpdateQueue);

                        var processingRenderEnum = ProcessingRenderEnum.FitToScreenAndZoomWithAutoWhiteBalance;
                        AddRenderFitToScreenZoom(document, processingRenderEnum, processingDocumentData.BatchUpdateQueue.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Wraps CopyProcessorAndRenderAsync in a PauseOperation on the zoom queue. The zoom
        /// processor is therefore copied only when the queue reaches this operation, after every
        /// zoom operation queued before it.
        /// </summary>
        public Task CopyProcessorFromZoomBaseAsync(IImageDocument document)
        {
            var copyProcessorAndRenderOperation = new PauseOperation<Task<IRenderResult>>(processor => CopyProcessorAndRenderAsync(document, processor));
            return document.ProcessingManager.EnqueueOperationZoomAsync(copyProcessorAndRenderOperation);
        }

        /// <summary>
        /// Compares only top-level layer IDs; filters are not searched. Returns null when Layers is
        /// null or no layer matches.
        /// </summary>
        public ILayer GetLayer(IImageDocument document, uint layerID)
        {
            return document.Layers?.Find(x => x.ID == layerID);
        }

        /// <summary>
        /// The preferred canvas is the size of the document's original image, independent of any
        /// layer.
        /// </summary>
        public Size GetPreferredCanvasSize(IImageDocument document)
        {
            return document.Original.GetSize();
        }

        /// <summary>
        /// Casts to the concrete Layer, so any other ILayer implementation throws
        /// InvalidCastException here.
        /// </summary>
        internal void SetLayerOriginalTextureModifiedBase(ILayer layer)
        {
            ((Layer) layer).SetLayerOriginalTextureModyfied();
        }

        /// <summary>
        /// Searches the named layer's whole filter tree, nested sub-filters included, through
        /// GetFilterByID.
        /// </summary>
        protected internal IFilterDTO GetFilter(IImageDocument document, uint layerID, uint filterID)
        {
            return GetFilterByID(document, layerID, filterID);
        }

        /// <summary>
        /// Tries layers in list order and returns the first hit. Select is lazy, so layers after
        /// the first match are not searched, and with duplicate filter IDs the earliest layer wins.
        /// </summary>
        internal IFilterDTO GetFilter(IImageDocument document, uint filterID)
        {
            return document.Layers.Select(layer => GetFilterByID(document, layer.ID, filterID)).FirstOrDefault(filterFind => filterFind != null);
        }

        /// <summary>
        /// Resolves an ID that may belong either to a layer or to a filter. For each layer in
        /// order, the layer's own ID is compared first and then its filter tree, so a filter in an
        /// earlier layer is found before a later layer's ID is checked. Returns null when nothing
        /// matches.
        /// </summary>
        protected internal ILayout GetLayout(IImageDocument document, uint layoutId)
        {
            ILayout foundLayout = null;
            for (int index = 0; index < document.Layers.Count; index++)
            {
                if (document.Layers[index].ID == layoutId)
                {
                    foundLayout = document.Layers[index];
                    break;
                }

                var filter = GetFilterByID(document, document.Layers[index].ID, layoutId);

                if (filter != null)
                {
                    foundLayout = filter;
                    break;
                }
            }

            return foundLayout;
        }
        /// <summary>
        /// Falls back to the first layer when the ID is unknown, and returns without change only
        /// when the document has no layers. Selecting a layer also makes it the current layout and
        /// clears the current filter.
        /// </summary>
        protected internal void SetCurrentLayerBase(IImageDocument document, uint layerID)
        {
            var layer = document.Layers.Find(x => x.ID == layerID) ?? document.Layers.FirstOrDefault();
            if (layer == null)
            {
                return;
            }

            document.CurrentLayer = layer;
            document.CurrentLayout = layer;
            document.CurrentFilter = null;
        }

        /// <summary>
        /// Accepts only layer IDs; a filter ID finds nothing and returns. A different layer goes
        /// through SetCurrentLayerBase for the full switch. For the layer that is already current,
        /// only the filter selection is cleared and the layout reset to it.
        /// </summary>
        internal void SetCurrentLayoutBase(IImageDocument document, uint layoutID)
        {
            var foundLayer = document.Layers.Find(x => x.ID == layoutID);

            if (foundLayer == null)
            {
                return;
            }

            if (document.CurrentLayer != foundLayer)
            {
                SetCurrentLayerBase(document, foundLayer.ID);
                return;
            }

            document.CurrentFilter = null;
            document.CurrentLayout = foundLayer;
        }

        /// <summary>
        /// Re-evaluates every layer's enabled state against the current layer's position. The
        /// returned list holds only the layers whose LayerEnabled value changed. For example, with
        /// [A Enabled, B Enabled, C DisabledForBackward] and C current, C becomes Enabled and is
        /// the only entry returned. Disabled layers are never returned, but each one has a disable
        /// operation queued again.
        /// </summary>
        protected internal List<ILayer> ChangeLayersEnabled(IImageDocument document, ILayer currentLayer)
        {
            var visibleLayers = new List<ILayer>();
            if (currentLayer == null)
            {
                return visibleLayers;
            }

            // The cast matches the list's element type. A current layer missing from the list
            // gives -1, so every Enabled layer counts as above it.
            var indexCurrentLayer = document.Layers.IndexOf((Layer) currentLayer);
            document.Layers.ForEach(x =>
            {
                if (CheckLayerEnabled(document, (Layer) x, indexCurrentLayer))
                {
                    visibleLayers.Add(x);
                }
            });

            return visibleLayers;
        }

        /// <summary>
        /// Appends an image layer built on the document's original image at the top of the list.
        /// Its add operation goes through Enqueue, so outside a batch a render is requested as
        /// well.
        /// </summary>
        protected internal ILayer AddInitialImageLayer(IImageDocument document, string cacheNameImageFile, string layerName, bool isHideLayer)
        {
            var layerID = document.NumberGeneratorService.GetNextID();
            var layerRaw = new Layer(layerID, layerName, cacheNameImageFile, _filtersGroupFactory, _imageSizeCalculator, document.Original, isHideLayer, true, false);
            document.Layers.Add(layerRaw);
            Enqueue(document, new AddImageLayerOperation(document.Original, layerID));
            return layerRaw;
        }

        /// <summary>
        /// The model is updated only when the ID names a Layer, but the operation is queued in
        /// every case, so processing receives the mode even for an unknown ID.
        /// </summary>
        public void SetImageMappingModeBase(IImageDocument document, uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            if (document.Layers.Find(x => x.ID == layerId) is Layer imageLayer)
            {
                imageLayer.ImageMappingMode = imageMappingMode;
                imageLayer.ChangeState();
            }
            Enqueue(document, new SetImageMappingModeOperation(layerId, imageMappingMode, ignoreRotation));
        }

        /// <summary>
        /// Appends an adjustment layer with the next ID and the next free layer-name number, and
        /// points its image source at the original under the current file's cache name. The add is
        /// queued without a render and with a null after-layer ID, and the new layer then becomes
        /// current.
        /// </summary>
        internal ILayer AddInitialAdjustmentLayer(IImageDocument document)
        {
            var layerID = document.NumberGeneratorService.GetNextID();
            var cacheNameImageFile = document.ImageStorage.ImageInfo.FileInfo.Name;
            var layerNameNumber = document.NumberGeneratorService.GetNextLayerNameNumber(document.Layers);
            var layer = new Layer(layerID, layerNameNumber, _filtersGroupFactory, _imageSizeCalculator);
            layer.SetImageSourceForInitialLayer(document.Original, cacheNameImageFile);
            document.Layers.Add(layer);
            EnqueueWithoutRender(document, new AddAdjustmentLayerOperation(layerID, null));
            SetCurrentLayerBase(document, layerID);

            return layer;
        }

        /// <summary>
        /// Adds the DevelopSettings filter as the hidden first child of the layer, through
        /// AddFilter so develop parameters are applied. Returns null when no info is registered for
        /// that type.
        /// </summary>
        protected internal IFilterDTO AddInitialFilters(IImageDocument document, ILayer layer, CancellationToken cancellationToken)
        {
            var filterInfo = _filtersInfo.GetAdjustmentLayerInfo(FilterType.DevelopSettings);
            if (filterInfo == null)
            {
                return null;
            }

            var filter = AddFilter(document, layer, filterInfo, null, cancellationToken, true, true);
            return filter;
        }

        /// <summary>
        /// Uses the caller's ID when given, otherwise a new one. The layer is inserted directly
        /// above afterLayerID. If that ID is not found, IndexOf yields -1, and -1 + 1 puts the new
        /// layer at index 0.
        /// </summary>
        protected internal ILayer AddAdjustmentLayerAfterLayerBase(IImageDocument document, uint afterLayerID, uint? id)
        {
            var layerID = id ?? document.NumberGeneratorService.GetNextID();
            var layerNameNumber = document.NumberGeneratorService.GetNextLayerNameNumber(document.Layers);
            var layer = new Layer(layerID, layerNameNumber, _filtersGroupFactory, _imageSizeCalculator);
            var indexLayer = document.Layers.IndexOf(document.Layers.Find(x => x.ID == afterLayerID));
            document.Layers.Insert(indexLayer + 1, layer);

            EnqueueWithoutRender(document, new AddAdjustmentLayerOperation(layerID, afterLayerID));

            return layer;
        }

        internal ILayer AddImageLayerWithInitialFilterBase(IImageDocument document, AddImageLayerParameters parameters, CancellationToken cancellationToken)
        {
            return AddImageLayerAfterLayerBase(document, parameters, cancellationToken, true);
        }

        /// <summary>
        /// Wraps the insert and the optional initial filters in one batch, so their operations are
        /// flushed together by the closing EndUpdate, or later by an outer one. As with adjustment
        /// layers, an unknown LayerAfterId inserts at index 0.
        /// </summary>
        protected internal ILayer AddImageLayerAfterLayerBase(IImageDocument document, AddImageLayerParameters parameters, CancellationToken cancellationToken, bool addInitialFilters = false)
        {
            BeginUpdate(document);
            var addingFiltersEnabled = parameters.HistoryId == null;
            var layerID = document.NumberGeneratorService.GetNextID();
            var layer = new Layer(layerID, parameters, _filtersGroupFactory, _imageSizeCalculator);
            var indexLayer = document.Layers.IndexOf(document.Layers.Find(x => x.ID == parameters.LayerAfterId));
            document.Layers.Insert(indexLayer + 1, layer);

            EnqueueWithoutRender(document, new AddImageLayerAfterLayerOperation(layerID, parameters));

            // Both flags must hold: addInitialFilters true with a non-null HistoryId still skips
            // the initial filters. With bool operands, & gives the same result as &&.
            if (addInitialFilters & addingFiltersEnabled)
            {
                AddInitialFilters(document, layer, cancellationToken);
            }

            EndUpdate(document);

            // Runs after EndUpdate, once the batch containing the layer's add operation has been
            // handed on or joined an outer batch.
            SetLayerOriginalTextureModifiedBase(layer);

            return layer;
        }

        /// <summary>
        /// Copies the source layer under a new ID and inserts the copy directly above the source.
        /// Only AddAdjustmentLayerOperation, naming the source as predecessor, is queued, and no
        /// render is requested.
        /// </summary>
        internal ILayer AddCopyAdjustmentLayerWithInitialFilterBase(IImageDocument document, ILayer layerToCopy, CancellationToken cancellationToken)
        {
            var layerID = document.NumberGeneratorService.GetNextID();
            var layer = (Layer) layerToCopy.Copy(layerID);
            var indexLayer = document.Layers.IndexOf(document.Layers.Find(x => x.ID == layerToCopy.ID));
            document.Layers.Insert(indexLayer + 1, layer);

            EnqueueWithoutRender(document, new AddAdjustmentLayerOperation(layer.ID, layerToCopy.ID));

            return layer;
        }

        /// <summary>
        /// Duplicates the source's cached image file first, so the copy gets its own cache entry.
        /// The layer is then copied with the supplied image and that cache name, inserted above the
        /// source, and registered through AddImageLayerAfterLayerOperation built from the copy's
        /// image source, name and cache file.
        /// </summary>
        internal ILayer AddCopyImageLayerWithInitialFilterBase(IImageDocument document, ILayer layerToCopy, IMiplImage image, CancellationToken cancellationToken)
        {
            var cacheNameImageFile = document.CacheManager.AddImageFileToCache(layerToCopy.CacheNameImageFile, true);
            var layerID = document.NumberGeneratorService.GetNextID();
            var layer = (Layer) layerToCopy.Copy(layerID, image, cacheNameImageFile);
            var indexLayer = document.Layers.IndexOf(document.Layers.Find(x => x.ID == layerToCopy.ID));

            document.Layers.Insert(indexLayer + 1, layer);

            var operation = new AddImageLayerParameters(layer.ImageSource, layer.Name, layer.CacheNameImageFile, layerToCopy.ID, false, false);

            EnqueueWithoutRender(document, new AddImageLayerAfterLayerOperation(layer.ID, operation));

            return layer;
        }

        /// <summary>
        /// Queues the orientation change without requesting a render.
        /// </summary>
        internal void SetImageOrientationBase(IImageDocument document,ImageOrientationEnum imageOrientationEnum)
        {
            EnqueueWithoutRender(document, new SetImageOrientationOperation(imageOrientationEnum));
        }

        /// <summary>
        /// Changes only the model; renaming sends nothing to processing. Non-Layer implementations
        /// are ignored.
        /// </summary>
        protected internal void SetLayerNameBase(ILayer layer, string name)
        {
            if (layer is Layer layerData)
            {
                layerData.Name = name;
                layerData.ChangeState();
            }
        }

        /// <summary>
        /// Covers the whole current image: a rectangle from (0,0) with CurrentImageSize, passed
        /// with that same size to the main queue. The task yields the image the operation produces.
        /// </summary>
        internal Task<IMiplImage> PrepareCloneAndStampBaseAsync(IImageDocument document)
        {
            var size = document.ImageStorage.ImageInfo.CurrentImageSize;
            var rectangle = new Rectangle(Point.Empty, size);
            var operation = new PrepareCloneAndStampOperation(rectangle, size);

            return EnqueueOperationForMainWithoutRenderAsync(document, operation);
        }

        /// <summary>
        /// The completing operation is queued before ExitCloneAndStampMode is called, and its task
        /// is returned without being awaited.
        /// </summary>
        internal Task<IMiplImage> CompleteCloneAndStampBaseAsync(IImageDocument document)
        {
            var operation = new CompleteCloneAndStampOperation();
            var cloneAndStampTask = EnqueueOperationCloneAndStampAsync(document, operation);

            document.ProcessingManager.ExitCloneAndStampMode();

            return cloneAndStampTask;
        }

        /// <summary>
        /// Accepts a layer ID or a filter ID and returns null, without processing, when neither
        /// matches. The mask is computed on the main processor, and the same uncompressed mask is
        /// pushed to all four processors in parallel. The method then flushes and waits for
        /// rendering, and only after that stores the compressed mask on the model.
        /// </summary>
        internal async Task<ILayout> SetLuminosityMaskBaseAsync(IImageDocument document, uint layoutID)
        {
            ILayout layout = GetLayer(document, layoutID);

            layout ??= GetFilter(document, layoutID);

            if (layout == null)
            {
                return null;
            }

            var getMaskOperation = new GetLuminosityMaskOperation();
            var mask = await EnqueueOperationForMainWithoutRenderAsync(document, getMaskOperation);

            await Task.WhenAll(
                document.ProcessingManager.EnqueueOperationMainAsync(new SetUncompressedMaskOperation(layoutID, mask)),
                document.ProcessingManager.EnqueueOperationFitToScreenAsync(new SetUncompressedMaskOperation(layoutID, mask)),
                document.ProcessingManager.EnqueueOperationLowAsync(new SetUncompressedMaskOperation(layoutID, mask)),
                document.ProcessingManager.EnqueueOperationZoomAsync(new SetUncompressedMaskOperation(layoutID, mask)));

            // This also resets the batch counter to zero, ending any batch that was open around
            // this call.
            await EndUpdateWaitRenderAsync(document, document.CancellationToken);
            layout.Mask = mask.CompressMaskData();

            return layout;
        }

        /// <summary>
        /// Reads FilterID and EffectID from the concrete EffectDTO. The task completes with the
        /// parameters the main processor suggests for that effect.
        /// </summary>
        public Task<List<IMiplParameter>> GetSuggestedParametersAsync(IImageDocument document, IEffectDTO effect)
        {
            var effectId = ((EffectDTO) effect).FilterID;
            var effectIndex = ((EffectDTO) effect).EffectID;
            var getSuggestedMaskOperation = new GetSuggestedParametersOperation(effectId, effectIndex);
            var suggestedParametersTask = EnqueueOperationForMainWithoutRenderAsync(document, getSuggestedMaskOperation);

            return suggestedParametersTask;
        }

        /// <summary>
        /// Produces the merged image at CurrentImageSize on the main queue; no render is requested.
        /// </summary>
        internal Task<IMiplImage> GetMergedImageBaseAsync(IImageDocument document)
        {
            var size = document.ImageStorage.ImageInfo.CurrentImageSize;
            var getMergedImageOperation = new GetMergedImageOperation(size);
            var task = document.ProcessingManager.EnqueueOperationMainAsync(getMergedImageOperation);

            return task;
        }

        /// <summary>
        /// Computes the position below the removed layer before removing it. It then marks every
        /// layer from the removed position upward as changed and queues the removal. For example,
        /// removing index 3 returns the layer now at index 2, and removing index 0 returns the new
        /// index 0.
        /// </summary>
        protected internal ILayer RemoveLayerBase(IImageDocument document, uint layerID)
        {
            var layerRemove = document.Layers.Find(x => x.ID == layerID);
            if (layerRemove == null)
            {
                return null;
            }

            var prevLayerPos = GetPosPreviousLayer(document, (Layer) layerRemove);
            var currentPos = document.Layers.IndexOf(layerRemove);
            document.Layers.Remove(layerRemove);
            // Every layer from currentPos to the top moved down one place, so each one gets a new
            // state.
            ChangeLayersStateAfterPos(document, currentPos);
            Enqueue(document, new RemoveLayerOperation(layerID));
            return document.Layers[prevLayerPos];
        }

        /// <summary>
        /// RemoveFilterFromLayer decides whether the filter is really removed. Develop-type filters
        /// on image layers are hidden and reset instead, and the null it returns then is what is
        /// passed to FiltersGroup.Remove and returned.
        /// </summary>
        protected internal IFilterDTO RemoveFilterBase(IImageDocument document, ILayer layer, uint filterID, CancellationToken cancellationToken)
        {
            var filter = layer?.FiltersGroup.FindFilter(filterID);
            if (filter == null)
            {
                return null;
            }

            var result = RemoveFilterFromLayer(document, layer, filter, cancellationToken);
            layer?.FiltersGroup.Remove(result);

            return result;
        }

        /// <summary>
        /// Replaces the processors' original image through the committed path; the document model
        /// is not changed here.
        /// </summary>
        internal void ChangeOriginal(IImageDocument document, MiplImageData imageData)
        {
            Enqueue(document, new SetImageAsOriginalOperation(imageData));
        }

        /// <summary>
        /// Marks the layer as edited away from its preset and empties the group's Uuid.
        /// SetPresetBase only skips when the Uuid is non-empty, so the same preset will be applied
        /// again.
        /// </summary>
        internal void SetIsPresetChanged(ILayer layer)
        {
            if (layer is Layer l)
            {
                l.IsPresetChanged = true;
                l.FiltersGroup.Uuid = string.Empty;
            }
        }

        /// <summary>
        /// Flags the workspace as changed and gives the layer a new random workspace ID.
        /// SetWorkspaceBase therefore no longer treats a request for the previous workspace as a
        /// repeat.
        /// </summary>
        internal void SetIsWorkspaceChanged(ILayer layer)
        {
            if (layer is Layer l)
            {
                l.IsWorkspaceChanged = true;
                l.SetWorkspaceId(global::System.Guid.NewGuid().ToString());
            }
        }

        /// <summary>
        /// Replaces the layer's whole filters group with a new group holding the given filters
        /// under a new ID, marks the layer changed and clears IsPresetChanged. No operation is
        /// queued here; in CreateFilterGroupBase the add operations were queued while the filters
        /// were created.
        /// </summary>
        internal IFiltersGroupDTO SetFilterGroupBase(IImageDocument document, ILayer layer, List<IFilterDTO> filters)
        {
            if (!(layer is Layer layerData))
            {
                return null;
            }

            var filtersGroup = _filtersGroupFactory.CreateFiltersGroupDTO(document.NumberGeneratorService.GetNextID());
            filtersGroup.SetFilters(filters);

            layerData.FiltersGroup = filtersGroup;
            layerData.ChangeState();
            layerData.IsPresetChanged = false;

            return filtersGroup;
        }

        /// <summary>
        /// Moves the layer into the index held by moveOverLayerID, with both indexes found before
        /// the removal. Example: in [A,B,C,D], moving A (0) over C (2) gives [B,C,D] after
        /// RemoveAt, then [B,C,A,D] after Insert, and the layers at indices 0 and 1 are marked. A
        /// missing ID on either side leaves everything unchanged.
        /// </summary>
        protected internal void MoveLayerBase(IImageDocument document, uint layerID, uint moveOverLayerID)
        {
            int foundPositionOfMovingLayer = document.Layers.FindIndex(x => x.ID == layerID);
            if (foundPositionOfMovingLayer == -1)
            {
                return;
            }

            var posOver = document.Layers.FindIndex(x => x.ID == moveOverLayerID);
            if (posOver == -1)
            {
                return;
            }

            var layer = document.Layers[foundPositionOfMovingLayer];
            document.Layers.RemoveAt(foundPositionOfMovingLayer);
            document.Layers.Insert(posOver, layer);
            ChangeLayersStateRange(document, foundPositionOfMovingLayer, posOver);
            Enqueue(document, new MoveLayerOperation(layerID, moveOverLayerID));
        }

        /// <summary>
        /// Updates the model and queues the operation. An unknown ID, or a layer that is not a
        /// Layer, returns before anything is queued.
        /// </summary>
        protected internal void SetLayerOpacityBase(IImageDocument document, uint layerID, double opacity)
        {
            if (!(document.Layers.Find(x => x.ID == layerID) is Layer layer))
            {
                return;
            }

            layer.Opacity = opacity;
            layer.ChangeState();

            Enqueue(document, new SetLayerOpacityOperation(layerID, opacity));
        }

        /// <summary>
        /// Sets the layer-wide filters amount on the model and queues it. Returns the layer, or
        /// null when no Layer has the ID.
        /// </summary>
        protected internal ILayer SetFiltersAmountBase(IImageDocument document, uint layerID, double newAmount)
        {
            if(!(document.Layers.Find(x => x.ID == layerID) is Layer layer))
            {
                return null;
            }

            layer.FiltersAmount = newAmount;
            layer.ChangeState();

            Enqueue(document, new SetFiltersAmountOperation(layer.ID, newAmount));

            return layer;
        }

        /// <summary>
        /// The filter may sit anywhere in the layer's tree. Layer and filter IDs come from the same
        /// generator, and the layer opacity operation is sent with the filter's ID.
        /// </summary>
        protected internal void SetFilterOpacityBase(IImageDocument document, uint layerID, uint filterID, double opacity)
        {
            var layerFind = document.Layers.Find(x => x.ID == layerID);
            if (layerFind == null)
            {
                return;
            }

            var filterFind = GetFilterByID(document, layerID, filterID);
            if (filterFind == null)
            {
                return;
            }

            ((FilterDTO) filterFind).Opacity = opacity;
            // Marks the layer and the filter as changed; for a nested filter, every ancestor on
            // its path is marked too.
            ChangeStatesIfFilterChanged(layerFind, filterID);

            Enqueue(document, new SetLayerOpacityOperation(filterID, opacity));
        }

        /// <summary>
        /// Maps the bool onto Enabled or Disabled only, so DisabledForBackward is never set on a
        /// filter here.
        /// </summary>
        protected internal void SetFilterEnabledBase(IImageDocument document, uint layerID, uint filterID, bool isEnable)
        {
            var layerFind = document.Layers.Find(x => x.ID == layerID);
            if (layerFind == null)
            {
                return;
            }

            var filterFind = GetFilterByID(document, layerID, filterID);
            if (filterFind == null)
            {
                return;
            }

            if (isEnable)
            {
                ((FilterDTO) filterFind).LayerEnabled = LayerEnabledEnum.Enabled;
            }
            else
            {
                ((FilterDTO) filterFind).LayerEnabled = LayerEnabledEnum.Disabled;
            }

            ChangeStatesIfFilterChanged(layerFind, filterID);

            Enqueue(document, new SetLayerEnableOperation(filterID, isEnable));
        }

        /// <summary>
        /// Changes only the model flag. It marks no state and queues no operation, so processing is
        /// not informed.
        /// </summary>
        internal void SetFilterWrappedBase(IImageDocument document, uint layerID, uint filterID, bool isFilterWrapped)
        {
            var isLayerExists = document.Layers?.Find(x => x.ID == layerID) != null;
            if (!isLayerExists)
            {
                return;
            }

            var filterFind = GetFilterByID(document, layerID, filterID);
            if (filterFind == null)
            {
                return;
            }

            ((FilterDTO) filterFind).IsFilterWrapped = isFilterWrapped;
        }

        /// <summary>
        /// Sends a disable operation for every filter the model does not already mark Disabled,
        /// skipping the first filter of an image layer. The model's LayerEnabled values stay as
        /// they were, which lets SetAllFilterEnableForExtraFilterBase restore exactly the filters
        /// the model still marks Enabled.
        /// </summary>
        internal void SetAllFilterDisableForExtraFilterBase(IImageDocument document, uint layerID)
        {
            var layerFind = document.Layers.Find(x => x.ID == layerID);
            if (layerFind == null)
            {
                return;
            }

            var filters = layerFind.FiltersGroup.Filters.ToList();
            for (int index = 0; index < filters.Count; index++)
            {
                // On image layers the filter at index 0 is left untouched by both this method and
                // its enabling counterpart.
                if (index == 0 && layerFind.LayerType == LayerTypeEnum.Image)
                {
                    continue;
                }
                if (filters[index].LayerEnabled == LayerEnabledEnum.Disabled)
                {
                    continue;
                }
                Enqueue(document, new SetLayerEnableOperation(filters[index].ID, false));
            }
        }

        /// <summary>
        /// Sends enable operations only for filters the model marks Enabled; filters marked
        /// Disabled or DisabledForBackward stay off in processing. The first filter of an image
        /// layer is skipped, as when disabling.
        /// </summary>
        internal void SetAllFilterEnableForExtraFilterBase(IImageDocument document, uint layerID)
        {
            var layerFind = document.Layers.Find(x => x.ID == layerID);
            if (layerFind == null)
            {
                return;
            }

            var filters = layerFind.FiltersGroup.Filters.ToList();
            for (int index = 0; index < filters.Count; index++)
            {
                if (index == 0 && layerFind.LayerType == LayerTypeEnum.Image)
                {
                    continue;
                }

                if (filters[index].LayerEnabled == LayerEnabledEnum.Enabled)
                {
                    Enqueue(document, new SetLayerEnableOperation(filters[index].ID, true));
                }
            }
        }

        /// <summary>
        /// Returns a clone of the layer's group with the first LensCorrection filter removed from
        /// the clone. The layer's own group is not changed.
        /// </summary>
        internal IFiltersGroupDTO CloneFiltersGroupForNewPresetBase(IImageDocument document, uint layerID)
        {
            var layerFind = document.Layers.Find(x => x.ID == layerID);
            if (layerFind == null)
            {
                return null;
            }

            var filterGroup = layerFind.FiltersGroup.Clone();
            var lensCorrection = filterGroup.Filters.FirstOrDefault(x => x.FilterType == FilterType.LensCorrection);
            if (lensCorrection != null)
            {
                filterGroup.Remove(lensCorrection);
            }

            return filterGroup;
        }

        /// <summary>
        /// Unlike the preview methods, this also sets IsBlendModeChanged, so only committed blend
        /// changes are flagged on the model.
        /// </summary>
        protected internal void SetLayerBlendModeBase(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {

            if (!(document.Layers.Find(x => x.ID == layerID) is Layer layer))
            {
                return;
            }

            layer.BlendMode = blendMode;
            layer.IsBlendModeChanged = true;
            layer.ChangeState();

            Enqueue(document, new SetBlendModeOperation(layerID, blendMode));
        }

        /// <summary>
        /// Sends the mode only to the low-resolution queue, with a low render. The model keeps its
        /// previous mode, which ReturnBlendModeAfterPreviewBase can send back.
        /// </summary>
        internal void PreviewLayerBlendModeBase(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            var isLayerFind = document.Layers.Find(x => x.ID == layerID) != null;
            if (!isLayerFind)
            {
                return;
            }

            EnqueuePreview(document, new SetBlendModeOperation(layerID, blendMode));
        }

        /// <summary>
        /// Filter variant of the blend preview. The filter is found anywhere in the layer's tree,
        /// and only the low-resolution queue receives the change.
        /// </summary>
        internal void PreviewFilterBlendModeBase(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode)
        {
            var filterFind = GetFilterByID(document, layerID, filterID);
            if (filterFind == null)
            {
                return;
            }

            EnqueuePreview(document, new SetBlendModeOperation(filterID, blendMode));
        }

        /// <summary>
        /// Restores the given mode on the low queue without a low render. It then puts a no-op
        /// PauseOperation on the zoom queue, which requests a zoom render when zoom processing is
        /// possible.
        /// </summary>
        internal void ReturnBlendModeAfterPreviewBase(IImageDocument document, uint layerID, MiplBlendMode blendMode)
        {
            var isLayerFind = document.Layers.Find(x => x.ID == layerID) != null;
            if (!isLayerFind)
            {
                return;
            }

            EnqueuePreview(document, new SetBlendModeOperation(layerID, blendMode), false);

            EnqueueOperationOnlyForZoom(document, new PauseOperation<bool>(p => true));
        }

        /// <summary>
        /// A PauseOperation that only returns true. Outside a batch it causes a main fit-to-screen
        /// and zoom render without any model change; inside a batch it just joins the queue.
        /// </summary>
        internal void AddEmptyOperationBase(IImageDocument document)
        {
            Enqueue(document, new PauseOperation<bool>(p => true));
        }

        /// <summary>
        /// Updates the filter's mode and IsBlendModeChanged on the model, marks the path changed
        /// and queues the mode under the filter's ID. An unknown layer or filter returns silently.
        /// </summary>
        protected internal void SetFilterBlendModeBase(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode)
        {
            var filterFind = GetFilterByID(document, layerID, filterID);
            if (filterFind == null)
            {
                return;
            }

            ((FilterDTO) filterFind).BlendMode = blendMode;
            ((FilterDTO) filterFind).IsBlendModeChanged = true;

            ChangeStatesIfFilterChanged(document, layerID, filterID);

            Enqueue(document, new SetBlendModeOperation(filterID, blendMode));
        }

        /// <summary>
        /// Toggles a layer using its position relative to the current layer: isNextLayer is true
        /// when it sits above the current one. LayerEnableEnumConverter picks the next state.
        /// Because layerFind is a Layer, the private ChangeLayerEnabled overload is chosen, and it
        /// queues only when the on/off value flips.
        /// </summary>
        internal void ChangeLayerEnabledBase(IImageDocument document, uint layerID)
        {
            if (!(document.Layers.Find(x => x.ID == layerID) is Layer layerFind))
            {
                return;
            }

            layerFind.ChangeState();

            // If no current layer is set, IndexOf returns -1, so any layer found counts as being
            // above the current one.
            var isNextLayer = document.Layers.IndexOf(layerFind) > document.Layers.IndexOf(document.CurrentLayer);
            var nextLayerState = LayerEnableEnumConverter.ChangeEnabledConvert(layerFind.LayerEnabled, isNextLayer);

            ChangeLayerEnabled(document, layerFind, nextLayerState);
        }


        /// <summary>
        /// Prepares a FilterDodgeBurn filter on the zoom processor only. The DodgeLayer sub-filter
        /// gets parameter A set to 1 and every other parameter to 0, and every BurnLayer effect
        /// gets 1. DodgeBurnLayer gets Overlay blending, and the DodgeLayer sub-filter gets a mask
        /// filled with 0.5. A missing level of that structure throws, which is logged and rethrown.
        /// </summary>
        internal void PrepareFilterDodgeBurnBase(IImageDocument document, uint layerID, uint filterDodgeBurnID)
        {
            try
            {
                var layer = document.Layers.Find(x => x.ID == layerID);
                var filterDodgeBurn = layer.FiltersGroup.Filters.FirstOrDefault(x => x.ID == filterDodgeBurnID).SubFilters.FirstOrDefault(x => x.FilterType == FilterType.DodgeBurnLayer);
                var filterBlack = filterDodgeBurn.SubFilters.FirstOrDefault(x => x.FilterType == FilterType.DodgeLayer);
                var filterWhite = filterDodgeBurn.SubFilters.FirstOrDefault(x => x.FilterType == FilterType.BurnLayer);

                // An existing mask on the DodgeLayer sub-filter stops the method before any value
                // or operation is changed.
                if (filterBlack.Mask != null)
                {
                    return;
                }

                filterBlack.Effects.ForEach(x =>
                   {
                       var newEffect = (IEffectMIPL) x;
                       if (newEffect.ParamName == "A")
                       {
                           ((EffectDTO) x).Value = 1;
                       }
                       else
                       {
                           ((EffectDTO) x).Value = 0;
                       }

                       // Each value goes only to the zoom queue, with a zoom render, through
                       // SetEffectParameterForDodgeBurn; the low and main processors are not
                       // updated here.
                       SetEffectParameterForDodgeBurn(document, layerID, filterBlack.ID, newEffect.EffectID, newEffect.ParamName, newEffect.GetValue(), newEffect.EffectName);
                       x.ChangeState();
                   });

                ChangeStatesIfFilterChanged(layer, filterBlack.ID);

                filterWhite.Effects.ForEach(x =>
                    {
                        var newEffect = (IEffectMIPL) x;
                        ((EffectDTO) x).Value = 1;
                        SetEffectParameterForDodgeBurn(document, layerID, filterWhite.ID, newEffect.EffectID, newEffect.ParamName, newEffect.GetValue(), newEffect.EffectName);
                        x.ChangeState();
                    }
                );

                ChangeStatesIfFilterChanged(layer, filterWhite.ID);
                ((FilterDTO) filterDodgeBurn).BlendMode = MiplBlendMode.Overlay;

                // The blend mode is sent without a render; the mask operation queued next requests
                // the zoom render that shows both.
                EnqueueOperationOnlyForZoom(document, new SetBlendModeOperation(filterDodgeBurn.ID, MiplBlendMode.Overlay), false);
                EnqueueOperationOnlyForZoom(document, new CreateMaskWithSizeOperation(filterBlack.ID, 0.5f));
            }
            catch (Exception e)
            {
                Infrastructure.Logics.Loggers.Log.Warning(e);
                // A new plain Exception is thrown with the original message prefixed; the caught
                // exception is not attached as its inner exception.
                throw new Exception("Changed layer logic. " + e.Message);
            }
        }

        /// <summary>
        /// Unlike the blend-mode preview, the model's opacity is updated at once; only processing
        /// is limited to the low-resolution queue.
        /// </summary>
        internal void PreviewSetOpacityBase(IImageDocument document, uint layerID, double newOpacity)
        {
            if (!(document.Layers.Find(x => x.ID == layerID) is Layer layer))
            {
                return;
            }

            layer.Opacity = newOpacity;
            layer.ChangeState();

            EnqueuePreview(document, new SetLayerOpacityOperation(layerID, newOpacity));
        }

        /// <summary>
        /// Updates the model's filters amount immediately and sends it only to the low queue with a
        /// low render. Returns null when no Layer has the ID.
        /// </summary>
        internal ILayer PreviewSetFiltersAmountBase(IImageDocument document, uint layerID, double newAmount)
        {
            if (!(document.Layers.Find(x => x.ID == layerID) is Layer layer))
            {
                return null;
            }

            layer.FiltersAmount = newAmount;
            layer.ChangeState();

            EnqueuePreview(document, new SetFiltersAmountOperation(layer.ID, newAmount));

            return layer;
        }

        /// <summary>
        /// Writes the opacity to the model filter, marks the path changed and previews on the low
        /// queue under the filter's ID.
        /// </summary>
        internal void PreviewSetOpacityFilterBase(IImageDocument document, uint layerID, uint filterID, double newOpacity)
        {
            var filterFind = GetFilterByID(document, layerID, filterID);
            if (filterFind == null)
            {
                return;
            }

            ((FilterDTO) filterFind).Opacity = newOpacity;
            ChangeStatesIfFilterChanged(document, layerID, filterID);

            EnqueuePreview(document, new SetLayerOpacityOperation(filterID, newOpacity));
        }

        /// <summary>
        /// Looks only at the layer's top-level DevelopSettings filter; nothing happens when the
        /// layer or that filter is missing.
        /// </summary>
        internal void SetDevelopParameterValueBase(IImageDocument document, uint layerID, string paramName, double value)
        {
            var foundLayer = document.Layers.Find(x => x.ID == layerID);
            var foundFilter = foundLayer?.FiltersGroup.Filters.FirstOrDefault(filter => filter.FilterType == FilterType.DevelopSettings);

            if (foundFilter == null)
            {
                return;
            }

            SetDevelopParameterValue(document, foundLayer, foundFilter, paramName, value);
        }

        /// <summary>
        /// Takes the value from another effect DTO. For normalized Temperature and Tint effects,
        /// InternalSetEffectParameter then converts the history value against this effect's own
        /// Default. The model effect is matched inside the filter by ParamName and EffectName
        /// together.
        /// </summary>
        protected internal IEffectDTO SetEffectParameterBase(IImageDocument document, IEffectDTO effect, IEffectDTO historyEffect, bool clearCache = false)
        {
            var layerID = ((EffectDTO) effect).LayerID;
            var filterID = ((EffectDTO) effect).FilterID;

            var foundFilter = GetFilterByID(document, layerID, filterID);
            if (foundFilter == null)
            {
                return null;
            }

            var foundEffect = foundFilter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);

            ChangeStatesIfFilterChanged(document, layerID, filterID);
            foundEffect.ChangeState();

            return InternalSetEffectParameter(document, foundEffect, historyEffect, clearCache);
        }
        /// <summary>
        /// Same lookup and state marking as the DTO overload, but the double is written as it is,
        /// with no normalization.
        /// </summary>
        protected internal IEffectDTO SetEffectParameterBase(IImageDocument document, IEffectDTO effect, double value, bool clearCache = false)
        {
            var layerID = ((EffectDTO) effect).LayerID;
            var filterID = ((EffectDTO) effect).FilterID;

            var foundFilter = GetFilterByID(document, layerID, filterID);
            if (foundFilter == null)
            {
                return null;
            }

            var foundEffect = foundFilter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);

            ChangeStatesIfFilterChanged(document, layerID, filterID);
            foundEffect.ChangeState();

            return InternalSetEffectParameter(document, foundEffect, value, clearCache);
        }

        /// <summary>
        /// Previews on a clone, so the model effect keeps its value and only the returned clone
        /// holds the new one. SharpSimple, SelectiveRawAdjustmentLayer, and LensCorrection's
        /// ChromaticAberrationB/R parameters skip the low-resolution path and go to the zoom queue
        /// only. Every other parameter goes to the low queue with a low render.
        /// </summary>
        public IEffectDTO PreviewSetEffectParameterBase(IImageDocument document, IEffectDTO effect, double value)
        {
            var layerID = ((EffectDTO) effect).LayerID;
            var filterID = ((EffectDTO) effect).FilterID;

            var foundFilter = GetFilterByID(document, layerID, filterID);
            if (foundFilter == null)
            {
                return null;
            }

            var dataEffect = ((EffectDTO) foundFilter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName).Clone()) ;
            dataEffect.Value = value;
            var newEffect = (IEffectMIPL) dataEffect;

            ChangeStatesIfFilterChanged(document, layerID, filterID);

            // Lets the settings helper set its lens-correction preview flag from the effect and
            // parameter names before any render is requested.
            document?.ProcessingDocumentData.LayersSettingsHelper.SetIsLensCorrectionPreviewFlag(effect.EffectName, effect.ParamName);

            // && binds tighter than ||, so the ChromaticAberration test applies only to
            // LensCorrection, while SharpSimple and SelectiveRawAdjustmentLayer match for every
            // parameter.
            if (foundFilter.FilterType == FilterType.SharpSimple || foundFilter.FilterType == FilterType.SelectiveRawAdjustmentLayer ||
                foundFilter.FilterType == FilterType.LensCorrection && (effect.ParamName == "ChromaticAberrationB" || effect.ParamName == "ChromaticAberrationR" ))
            {
                SetPreviewEffectParameterWithoutLowRes(document, newEffect.FilterID, newEffect.EffectID, newEffect.ParamName, newEffect.GetValue(), newEffect.EffectName);

                return dataEffect;
            }

            SetPreviewEffectParameter(document, newEffect.FilterID, newEffect.EffectID, newEffect.ParamName, newEffect.GetValue(), newEffect.EffectName);

            return dataEffect;
        }

        /// <summary>
        /// Finds the model effect and marks it changed, then stores the data through
        /// InternalSetParameterOptionalData. By default that path caches the data and queues it to
        /// processing.
        /// </summary>
        public IEffectDTO SetParameterOptionalDataBase(IImageDocument document, IEffectDTO effect, object optionalData, CancellationToken cancellationToken)
        {
            var layerID = ((EffectDTO) effect).LayerID;
            var filterID = ((EffectDTO) effect).FilterID;

            var foundFilter = GetFilterByID(document, layerID, filterID);
            if (foundFilter == null)
            {
                return null;
            }

            var foundEffect = foundFilter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);

            ChangeStatesIfFilterChanged(document, layerID, filterID);
            foundEffect.ChangeState();

            return InternalSetParameterOptionalData(document, foundEffect, optionalData, cancellationToken);
        }

        /// <summary>
        /// Sets only the model string; nothing is queued and no state changes.
        /// InternalSetParameterOptionalData reads this value the next time data is sent and adds it
        /// under the TextureInfo key.
        /// </summary>
        public IEffectDTO SetParameterOptionalDataInfoBase(IImageDocument document, IEffectDTO effect, string optionalDataInfo)
        {
            var layerID = ((EffectDTO) effect).LayerID;
            var filterID = ((EffectDTO) effect).FilterID;

            var foundFilter = GetFilterByID(document, layerID, filterID);
            if (foundFilter == null)
            {
                return null;
            }

            var foundEffect = foundFilter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);
            return InternalSetParameterOptionalDataInfo(foundEffect, optionalDataInfo);
        }

        /// <summary>
        /// Sends the new optional data to the low queue using a clone, so the model is untouched.
        /// It returns the model effect, not the clone, unlike PreviewSetEffectParameterBase.
        /// </summary>
        public IEffectDTO PreviewSetOptionalDataBase(IImageDocument document, IEffectDTO effect, object newOptionalData)
        {
            var layerID = ((EffectDTO) effect).LayerID;
            var filterID = ((EffectDTO) effect).FilterID;

            var foundFilter = GetFilterByID(document, layerID, filterID);
            if (foundFilter == null)
            {
                return null;
            }

            ChangeStatesIfFilterChanged(document, layerID, filterID);

            var foundEffect = foundFilter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);
            var dataEffect = (IEffectDTO) ((EffectDTO) foundEffect).Clone();
            ((EffectDTO) dataEffect).OptionalData = newOptionalData;
            var newEffect = (IEffectMIPL) dataEffect;

            SetPreviewParameterOptionalData(document, newEffect.FilterID, newEffect.EffectID, newEffect.ParamName, newEffect.OptionalData);

            return foundEffect;
        }

        /// <summary>
        /// Creates a filter from its registered info, using the raw-specific names when the layer
        /// is raw and they are set. For DevelopSettings, an existing filter is unhidden and
        /// returned instead of adding a second one, and a new one goes to index 0 instead of the
        /// end. A historyFilter supplies the ID, the hidden flag and the IDs of the sub-filters.
        /// Unlike the private AddFilter, no develop parameters or DCP profile are applied here.
        /// </summary>
        protected internal IFilterDTO AddFilterBase(IImageDocument document, uint layerID, FilterType filterType, IFilterDTO historyFilter)
        {
            if (!(document.Layers.Find(x => x.ID == layerID) is Layer layer))
            {
                return null;
            }

            var filterInfo = _filtersInfo.GetAdjustmentLayerInfo(filterType);
            if (filterInfo == null)
            {
                return null;
            }

            var developFilter = CheckDevelopAdjustmentLayer(filterType, layer);
            if (developFilter != null)
            {
                return developFilter;
            }

            var isFirstChild = IsFilterCanAddInFirstPosition(filterType);
            var isHidden = false;

            if (historyFilter != null)
            {
                isHidden = historyFilter.IsHidden;
            }

            var effects = filterInfo.GetEffects(layer.LayerType, layer.IsRaw);

            var name = filterInfo.Name;
            // Example: a raw layer whose info has a non-empty NameRaw shows NameRaw; a non-raw
            // layer, or an empty NameRaw, keeps Name. NameOriginal is chosen the same way below.
            if (layer.IsRaw && !string.IsNullOrEmpty(filterInfo.NameRaw))
            {
                name = filterInfo.NameRaw;
            }

            var nameOriginal = filterInfo.NameOriginal;
            if (layer.IsRaw && !string.IsNullOrEmpty(filterInfo.NameRawOriginal))
            {
                nameOriginal = filterInfo.NameRawOriginal;
            }

            var filter = CreateNewFilterBase(document, layer, layer.ID, name, nameOriginal, filterType, filterInfo.Order, effects, filterInfo.EffectsGroups,
                filterInfo.Child, historyFilter, isFirstChild, isHidden);

            if (isFirstChild)
            {
                layer.FiltersGroup.Insert(0, filter);
            }
            else
            {
                layer.FiltersGroup.Add(filter);
            }

            layer.ChangeState();

            return filter;
        }

        /// <summary>
        /// Builds a whole new group from a workspace template. The layer's workspace ID is set
        /// first, then each non-null template filter is created, which queues its add and effect
        /// operations. Finally SetFilterGroupBase swaps the new group in.
        /// </summary>
        protected internal IFiltersGroupDTO CreateFilterGroupBase(IImageDocument document, ILayer layer, WorkspaceInfo workspace)
        {
            var group = _workspacesList.GetWorkspaceFiltersGroup(workspace, layer.LayerType, layer.IsRaw);
            (layer as Layer)?.SetWorkspaceId(workspace?.Identifier);
            var filters = new List<IFilterDTO>();
            foreach (var filter in (group?.Filters).OrEmptyIfNull().Where(f => f != null))
            {
                var createdFilter = CreateNewFilterBase(document, layer, layer.ID, filter.Name, filter.NameOriginal, filter.FilterType, filter.OrderNumber,
                    filter.Effects.ToList(), filter.EffectsGroups, filter.SubFilters, null);
                filters.Add(createdFilter);
            }

            return SetFilterGroupBase(document, layer, filters);
        }

        /// <summary>
        /// Looks up the template by identifier string for the layer's type and raw flag; returns
        /// null when the layer is unknown.
        /// </summary>
        private IFiltersGroupDTO GetWorkspaceFilterGroupBase(IImageDocument document, uint layerID, string workspaceId)
        {
            var foundLayer = document.Layers.Find(x => x.ID == layerID);
            if (foundLayer == null)
            {
                return null;
            }

            var group = _workspacesList.GetWorkspaceFiltersGroup(workspaceId, foundLayer.LayerType, foundLayer.IsRaw);
            return group;
        }

        /// <summary>
        /// For an image layer, returns its own lens correction filter. For an adjustment layer, the
        /// filter is taken from layer 0, but only when the adjustment layer sits at index 1; any
        /// other index gives null. With isCreate, a missing filter is added as the first child.
        /// </summary>
        internal IFilterDTO GetLensCorrectionBase(IImageDocument document, uint layerID, CancellationToken cancellationToken, bool isCreate = false)
        {
            var layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            switch (layer.LayerType)
            {
                case LayerTypeEnum.Image:
                    var filter = GetLensCorrection(document, ((Layer) layer), cancellationToken, isCreate);
                    return filter;
                case LayerTypeEnum.Adjustment:
                    var index = document.Layers.IndexOf(layer);
                    if (index == 1)
                    {
                        return GetLensCorrection(document, ((Layer) document.Layers[0]), cancellationToken, isCreate);
                    }

                    break;
            }

            return null;
        }

        /// <summary>
        /// Applies the same placement rule as GetLensCorrectionBase. It also requires the
        /// lens-correction permission and a document whose token is not cancelled.
        /// </summary>
        internal bool IsCanContainLensCorrectionFilterBase(IImageDocument document, uint layerID)
        {
            if (!ApplicationHelper.IsEnabled(PermissionEnum.AuroraLensCorrectionAdjustmentFilter) || document.CancellationToken.IsCancellationRequested)
            {
                return false;
            }

            var layer = document.Layers.Find(x => x.ID == layerID);

            if (layer == null)
            {
                return false;
            }

            switch (layer.LayerType)
            {
                case LayerTypeEnum.Image:
                    return true;
                case LayerTypeEnum.Adjustment:
                    var index = document.Layers.IndexOf(layer);
                    if (index == 1)
                    {
                        return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// Runs the query inside a PauseOperation on the main processor, so the answer reflects
        /// every main operation queued before it. An unknown layer gives false without queuing, and
        /// ConfigureAwait(false) lets the continuation run off the caller's context.
        /// </summary>
        internal async Task<bool> GetLayerHasSkyBaseAsync(IImageDocument document, uint layerID)
        {
            if (document.Layers.Find(x => x.ID == layerID) == null)
            {
                return false;
            }

            var result = await EnqueueOperationForMainWithoutRenderAsync(document, new PauseOperation<bool>(processing => processing.IsLayerHasSky(layerID))).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Same pattern as the sky query: false for an unknown layer, otherwise the main
        /// processor's skin answer.
        /// </summary>
        internal async Task<bool> GetLayerHasSkinBaseAsync(IImageDocument document, uint layerID)
        {
            if (document.Layers.Find(x => x.ID == layerID) == null)
            {
                return false;
            }

            var result = await EnqueueOperationForMainWithoutRenderAsync(document, new PauseOperation<bool>(processing => processing.IsLayerHasSkin(layerID))).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Same pattern again, asking the main processor whether the layer has a portrait.
        /// </summary>
        internal async Task<bool> GetLayerHasPortraitBaseAsync(IImageDocument document, uint layerID)
        {
            if (document.Layers.Find(x => x.ID == layerID) == null)
            {
                return false;
            }

            var result = await EnqueueOperationForMainWithoutRenderAsync(document, new PauseOperation<bool>(processing => processing.IsLayerHasPortrait(layerID))).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Searches only the current layer's top-level filters. A nested or unknown ID, or no
        /// current layer, sets both CurrentFilter and CurrentLayout to null.
        /// </summary>
        internal IFilterDTO SelectFilterBase(IImageDocument document, uint filterID)
        {
            var newFilter = document.CurrentLayer?.FiltersGroup.Filters.FirstOrDefault(x => x.ID == filterID);

            document.CurrentFilter = newFilter;
            document.CurrentLayout = newFilter;

            return newFilter;
        }

        /// <summary>
        /// Walks FilterDodgeBurn, then DodgeBurnLayer, then DodgeLayer, the same path
        /// PrepareFilterDodgeBurnBase uses, and returns null when the middle level is missing.
        /// </summary>
        internal IFilterDTO GetFilterDodgeBurnBase(IFilterDTO filterDodgeBurn)
        {
            var dodgeBurnLayer = filterDodgeBurn.SubFilters.FirstOrDefault(x => x.FilterType == FilterType.DodgeBurnLayer);
            if (dodgeBurnLayer == null)
            {
                return null;
            }

            return dodgeBurnLayer.SubFilters.FirstOrDefault(x => x.FilterType == FilterType.DodgeLayer);
        }

        /// <summary>
        /// Looks the layer up again by ID in the document, so the document's own instance is
        /// searched, and returns its first top-level FilterDodgeBurn filter.
        /// </summary>
        internal IFilterDTO GetParentFilterDodgeBurnBase(IImageDocument document, ILayer parentLayer)
        {
            if (parentLayer == null)
            {
                return null;
            }

            var tempLayer = document.Layers.Find(x => x.ID == parentLayer.ID);
            if (tempLayer == null)
            {
                return null;
            }

            return tempLayer.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == FilterType.FilterDodgeBurn);
        }

        /// <summary>
        /// Resets every filter of the layer in place, with its sub-filters; nothing is removed.
        /// </summary>
        internal void ResetAllFiltersBase(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            if (!(document.Layers.Find(x => x.ID == layerID) is Layer layer))
            {
                return;
            }

            ResetFilterGroup(document, layer, cancellationToken);
        }

        /// <summary>
        /// Resets the whole filter group of layer 0, not only lens correction, and only when the
        /// given layer is at index 1. For any other layer, image layers included, nothing happens.
        /// </summary>
        internal void ResetLensCorrection(IImageDocument document, uint layerID, CancellationToken cancellationToken)
        {
            if (!(document.Layers.Find(x => x.ID == layerID) is Layer layer))
            {
                return;
            }

            if (IsFirstAdjustmentLayer(document, layer))
            {
                ResetFilterGroup(document, (Layer) document.Layers[0], cancellationToken);
            }
        }

        /// <summary>
        /// Resets one filter, found anywhere in the layer's tree, together with its sub-filters.
        /// </summary>
        internal void ResetFilterBase(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken)
        {
            var layerFind = document.Layers.Find(x => x.ID == layerID);
            if (layerFind == null)
            {
                return;
            }

            var filterFind = GetFilterByID(document, layerID, filterID);
            if (filterFind == null)
            {
                return;
            }

            ResetFilter(document, layerFind, filterFind as FilterDTO, cancellationToken);
        }

        /// <summary>
        /// Queues the operation before changing the model, then moves the filter the same way
        /// MoveLayerBase moves layers, with newPos taken before the removal. Example: [F0,F1,F2]
        /// with F2 moved over F0 gives oldPos 2 and newPos 0, the result is [F2,F0,F1], and indices
        /// 0 and 1 are marked.
        /// </summary>
        protected internal void MoveFilterBase(IImageDocument document, uint layerID, uint filterID, uint moveOverFilterID)
        {
            if (!(document.Layers.Find(x => x.ID == layerID) is Layer layer))
            {
                return;
            }

            var filters = layer.FiltersGroup.Filters.ToList();
            var oldPos = filters.FindIndex(x => x.ID == filterID);
            var newPos = filters.FindIndex(x => x.ID == moveOverFilterID);

            Enqueue(document, new MoveFilterOperation(filterID, moveOverFilterID));
            var moveFilter = layer.FiltersGroup.Filters[oldPos];
            layer.FiltersGroup.RemoveAt(oldPos);
            layer.FiltersGroup.Insert(newPos, moveFilter);
            layer.ChangeState();
            ChangeFiltersStateRange(layer, oldPos, newPos);
        }

        /// <summary>
        /// Top-level filters only; a FilterDodgeBurn nested inside another filter is not included.
        /// </summary>
        internal List<IFilterDTO> GetFiltersListDodgeBurnBase(ILayer layer)
        {
            return layer.FiltersGroup.Filters.Where(x => x.FilterType == FilterType.FilterDodgeBurn).ToList();
        }

        /// <summary>
        /// Top-level filters only, like the dodge/burn list above.
        /// </summary>
        internal List<IFilterDTO> GetFiltersListSunLightRaysBase(ILayer layer)
        {
            return layer.FiltersGroup.Filters.Where(x => x.FilterType == FilterType.SunLightRaysLayer).ToList();
        }

        /// <summary>
        /// Clones each layer and casts the clone to Layer, keeping the document's order. The
        /// document's list itself is not changed.
        /// </summary>
        internal List<ILayer> CloneLayersBase(IImageDocument document)
        {
            var list = new List<ILayer>();
            document.Layers.ForEach(x => { list.Add((Layer) x.Clone()); });
            return list;
        }

        /// <summary>
        /// Stores the mask on the layout and queues it. The layout is not looked up in the
        /// document, so the caller decides which object receives it.
        /// </summary>
        protected internal void SetMaskBase(IImageDocument document, ILayout layout, List<byte> mask)
        {
            layout.Mask = mask;
            Enqueue(document, new SetMaskOperation(layout.ID, mask));
        }

        /// <summary>
        /// Sends the stroke history for processing. The model's Mask is not set here;
        /// SetMaskFromSourceBase sets it separately after calling this.
        /// </summary>
        public void SetMaskFromStrokesBase(IImageDocument document, ILayout layout, MaskHistoryInfo maskHistoryInfo)
        {
            Enqueue(document, new SetMaskFromStrokesOperation(layout, maskHistoryInfo));
        }

        /// <summary>
        /// Applies a preset onto the layer's existing filters instead of rebuilding the group. Each
        /// filter except lens correction takes the preset filter of the same type, and a filter
        /// with no match is reset. Lens correction is created if the preset has one. Afterwards the
        /// layer gets a new random workspace ID and the preset's Uuid.
        /// </summary>
        internal IFiltersGroupDTO SetPresetBase(IImageDocument document, uint layerID, IFiltersGroupDTO presetData, CancellationToken cancellationToken)
        {
            if (presetData == null)
            {
                return null;
            }

            var layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return null;
            }

            // Example: group Uuid X, preset Uuid X and IsPresetChanged false returns null with
            // nothing changed. After SetIsPresetChanged the Uuid is empty, so the same preset is
            // applied again.
            if (!string.IsNullOrEmpty(layer.FiltersGroup.Uuid) && layer.FiltersGroup.Uuid == presetData.Uuid && !layer.IsPresetChanged)
            {
                return null;
            }
            // Held true while values are applied and set back to false once every filter is done.
            layer.IsPresetChanged = true;

            // The preset's amount is queued like a user change to the layer's filters amount.
            SetFiltersAmountBase(document, layer.ID, presetData.Amount);

            var lcFilter = presetData.Filters?.FirstOrDefault(x => x.FilterType == FilterType.LensCorrection);
            if (lcFilter != null)
            {
                var filter = GetLensCorrectionBase(document, layer.ID, cancellationToken, true);
                if (filter != null)
                {
                    InternalSetFilterValues(document, layerID, lcFilter, filter, cancellationToken);
                }
            }

            foreach (var filter in layer.FiltersGroup.Filters)
            {
                if ( filter.FilterType == FilterType.LensCorrection)
                {
                    continue;
                }

                IFilterDTO presetFilter = null;
                if (presetData.Filters != null)
                {
                    presetFilter = presetData.Filters.FirstOrDefault(x => x.FilterType == filter.FilterType);
                }

                // cacheOptionalData true sends optional data such as raw image paths through the
                // cache. A null presetFilter resets this filter.
                InternalSetFilterValues(document, layerID, presetFilter, filter, cancellationToken, true);
            }

            layer.IsPresetChanged = false;
            layer.IsWorkspaceChanged = true;
            layer.SetWorkspaceId(global::System.Guid.NewGuid().ToString());
            layer.FiltersGroup.Uuid = presetData.Uuid;

            layer.ChangeState();

            return layer.FiltersGroup;
        }
        /// <summary>
        /// Rebuilds the layer's filters from a workspace template. Current filters are removed, or
        /// hidden and reset for develop types on image layers. One filter per template entry is
        /// then added through AddFilterBase and filled from the template, with DevelopSettings
        /// using the develop-specific copier. Nothing happens when the layer already has this
        /// workspace ID and IsWorkspaceChanged is false.
        /// </summary>
        protected internal virtual IFiltersGroupDTO SetWorkspaceBase(IImageDocument document, uint layerID, string workspaceId, CancellationToken cancellationToken)
        {
            var workspace = GetWorkspaceFilterGroupBase(document, layerID, workspaceId);
            if (workspace == null)
            {
                return null;
            }

            var layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return null;
            }

            if (layer.WorkspaceIdentifier == workspaceId && !layer.IsWorkspaceChanged)
            {
                return null;
            }

            RemoveAllFiltersBase(document, layer, cancellationToken);
            foreach (var filter in workspace.Filters.Where(f => f != null))
            {
                // A DevelopSettings filter that survived RemoveAllFiltersBase as a hidden filter
                // is returned here unhidden, so develop settings are reused and not duplicated.
                var newFilter = AddFilterBase(document, layerID, filter.FilterType, null);
                if (newFilter != null)
                {
                    if (newFilter.FilterType == FilterType.DevelopSettings)
                    {
                        InternalSetDevelopFilterValues(document, layerID, filter, newFilter, cancellationToken);
                    }
                    else
                    {
                        InternalSetFilterValues(document, layerID, filter, newFilter, cancellationToken);
                    }
                }
            }

            layer.IsWorkspaceChanged = false;
            layer.SetWorkspaceId(workspaceId);
            layer.FiltersGroup.Uuid = workspace.Uuid;
            layer.ChangeState();

            return layer.FiltersGroup;
        }

        /// <summary>
        /// Works on an array copy, so removals do not disturb the enumeration. ToList makes every
        /// RemoveFilterFromLayer call, including its IndexOf on the intact group, run before the
        /// first Remove. Filters that were hidden instead of removed contribute null to the Remove
        /// calls.
        /// </summary>
        protected internal void RemoveAllFiltersBase(IImageDocument document, ILayer layer, CancellationToken cancellationToken)
        {
            var filtersGroup = layer.FiltersGroup;
            filtersGroup.Filters.ToArray().Select(x => RemoveFilterFromLayer(document, layer, x, cancellationToken))
            .ToList().ForEach(x => { filtersGroup.Remove(x); });
        }

        /// <summary>
        /// Unlike SetPresetBase, this rebuilds the group with no skip check. The amount is restored
        /// from the layer's per-preset memory, every filter is removed, and each preset filter is
        /// added and filled. DevelopSettings also gets the children of its develop sub-layer
        /// recreated from the preset.
        /// </summary>
        protected internal IFiltersGroupDTO ForceSetPresetBase(IImageDocument document, uint layerID, IFiltersGroupDTO presetData, CancellationToken cancellationToken, bool cacheOptionalData = true)
        {
            if (presetData == null)
            {
                return null;
            }

            var layer = document.Layers.Find(x => x.ID == layerID) as Layer;
            if (layer == null)
            {
                return null;
            }

            UpdateAmount(document, presetData, layer);
            RemoveAllFiltersBase(document, layer, cancellationToken);
            var filtersInPreset = presetData?.Filters?.OrEmptyIfNull() ?? new List<IFilterDTO>();
            foreach (var filter in filtersInPreset)
            {
                _filtersInfo.GetAdjustmentLayerInfo(filter.FilterType);
                var newFilter = AddFilterBase(document, layerID, filter.FilterType, null);

                if (newFilter != null)
                {
                    if (newFilter.FilterType == FilterType.DevelopSettings)
                    {
                        InternalSetDevelopFilterValues(document, layerID, filter, newFilter, cancellationToken);
                        InternalSetDevelopSubFilters(document, newFilter, filter, layer);
                    }
                    else
                    {
                        InternalSetFilterValues(document, layerID, filter, newFilter, cancellationToken, cacheOptionalData);
                    }
                }
            }

            layer.IsPresetChanged = false;
            layer.IsWorkspaceChanged = true;
            layer.SetWorkspaceId(global::System.Guid.NewGuid().ToString());
            layer.FiltersGroup.Uuid = presetData.Uuid;
            layer.ChangeState();

            return layer.FiltersGroup;
        }

        /// <summary>
        /// Replaces the children of the new filter's SubLayerForDevelop with filters built from the
        /// preset's matching sub-layer children, using fresh IDs. Nothing changes unless both sides
        /// have that sub-layer and the preset's sub-layer has children.
        /// </summary>
        private void InternalSetDevelopSubFilters(IImageDocument document, IFilterDTO newFilter, IFilterDTO filterPreset, Layer layer)
        {
            var developSubFilter = newFilter.SubFilters?.FirstOrDefault(IsDevelopSublayer);
            var presetDevelopSubFilters = filterPreset?.SubFilters?.FirstOrDefault(IsDevelopSublayer)?.SubFilters;
            if (developSubFilter != null && presetDevelopSubFilters != null)
            {
                developSubFilter.SubFilters = CreateSubFilters(document, layer, developSubFilter.ID, presetDevelopSubFilters, null);
            }
        }

        private static bool IsDevelopSublayer(IFilterDTO type)
        {
            return type.FilterType == FilterType.SubLayerForDevelop;
        }

        /// <summary>
        /// Uses the amount stored for this preset's Uuid in LayerPresetAmounts, or 1 when none is
        /// stored; a preset without a Uuid leaves the amount as it is. Example: a stored 0.6 sets
        /// 0.6, and an unseen Uuid sets 1.
        /// </summary>
        private void UpdateAmount(IImageDocument document, IFiltersGroupDTO presetData, Layer layer)
        {
            if (presetData.Uuid == null)
            {
                return;
            }

            var amount = layer.LayerPresetAmounts.ContainsKey(presetData.Uuid) ? layer.LayerPresetAmounts[presetData.Uuid] : 1d;

            SetFiltersAmountBase(document, layer.ID, amount);
        }

        /// <summary>
        /// Finds the last image layer at or below layerID in list order, which is the layer itself
        /// when it is an image layer. Returns null when layerID is absent or no image layer
        /// precedes it. The main processor then returns foreground and background images, and their
        /// pixel data is packed with that layer.
        /// </summary>
        public async Task<TransformPreparedImages> PrepareTransformAsync(IImageDocument document, uint layerID)
        {
            Layer imageLayer = null;
            var foundLayer = false;
            foreach (var layer in document.Layers)
            {
                if (layer.LayerType == LayerTypeEnum.Image)
                {
                    imageLayer = (Layer)layer;
                }

                if (layer.ID != layerID)
                {
                    continue;
                }

                foundLayer = true;
                break;
            }

            if (!foundLayer || imageLayer == null)
            {
                return null;
            }

            // The foreground size comes from document.CurrentLayer, not from the layer found
            // above, so a current layer is required here. The background uses the document's
            // current size with crop applied.
            var settingsForeground = GetTransformImageProcessorSettings(document.CurrentLayer.GetImageSize());
            var settingsBackground = GetTransformImageProcessorSettings(document.ImageStorage.ImageInfo.CurrentImageSize);
            settingsBackground.IsApplyCrop = true;

            var prepareTransformOperation = new PrepareTransformOperation((uint)imageLayer.ID, settingsForeground, settingsBackground, document.ImageStorage.FlipRotateInfo);
            var images = await EnqueueOperationForMainWithoutRenderAsync(document, prepareTransformOperation);

            return new TransformPreparedImages
            {
                ForegroundImageLayer = imageLayer,
                ForegroundImage = images?.Foreground?.GetData(),
                BackgroundImage = images?.Background?.GetData()
            };
        }

        /// <summary>
        /// Either side above 1700 switches processing to the calculator's fit-to-screen size, while
        /// the ROI still spans the full input. Example: 4000×3000 is processed at the fit-to-screen
        /// size, and 1600×1200 stays at 1600×1200. Every optional processing flag starts off.
        /// </summary>
        private ImageProcessorSettingsWrapper GetTransformImageProcessorSettings(Size size)
        {
            var processingSize = size.Width > 1700 || size.Height > 1700 ? _imageSizeCalculator.GetFitToScreenImageSize(size) : size;

            return new ImageProcessorSettingsWrapper
            {
                ProcessingROI = new Rectangle(Point.Empty, size),
                ProcessingSize = processingSize,
                FinalRect = Rectangle.Empty,
                IsApplyCrop = false,
                IsExportMode = false,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = false
            };
        }

        /// <summary>
        /// First() throws InvalidOperationException when no layer has the ID, unlike the Find
        /// lookups elsewhere. A requested preview is kept only for image layers without a synthetic
        /// texture. The matrix is then cast to AffineTransformWrapper, given the document-level
        /// options from parameters, and queued.
        /// </summary>
        public void SetTransformMatrixBase(IImageDocument document, SetTransformMatrixParameters parameters)
        {
            if (document.Layers.First(l => l.ID == parameters.LayerID) is Layer layer)
            {
                layer.TransformMatrix = parameters.Matrix;
                layer.ChangeState();
                if (parameters.IsPreviewProcessing)
                {
                    parameters.IsPreviewProcessing = layer.LayerType == LayerTypeEnum.Image && !layer.GetIsSyntheticTexture();
                }
            }

            var matrix = (AffineTransformWrapper)parameters.Matrix;
            matrix.DocumentTransform = parameters.TransformFromDoc;
            matrix.AppendCropTransform = parameters.AppendCropTransform;
            matrix.PreferredCanvasSize = parameters.PreferredCanvasSize;
            matrix.IsOriginalLayer = parameters.IsOriginalLayer;
            matrix.IsPreviewProcessing = parameters.IsPreviewProcessing;
            Enqueue(document, new SetTransformMatrixOperation(parameters.LayerID, matrix));
        }

        /// <summary>
        /// Queues the read on the main processor with matrixForDoc passed through, so the result
        /// reflects every main operation queued before it.
        /// </summary>
        public Task<Matrix?> GetTransformMatrixBase(IImageDocument document, uint layerID, bool matrixForDoc)
        {
            var operation = new GetTransformMatrixOperation(layerID, matrixForDoc);
            var result = EnqueueOperationForMainWithoutRenderAsync(document, operation);
            return result;
        }

        /// <summary>
        /// Topmost enabled image layer in list order; DisabledForBackward and Disabled layers are
        /// both skipped.
        /// </summary>
        public ILayer GetLastImageLayer(IImageDocument document)
        {
            return document?.Layers.LastOrDefault(l => l.LayerEnabled == LayerEnabledEnum.Enabled && l.LayerType == LayerTypeEnum.Image);
        }

        /// <summary>
        /// Considers only layers below layerId. If that ID is absent, TakeWhile keeps every layer
        /// and the result equals GetLastImageLayer.
        /// </summary>
        public ILayer GetLastImageLayerBeforeLayer(IImageDocument document, uint layerId)
        {
            return document?.Layers.TakeWhile(l => l.ID != layerId)
                .LastOrDefault(l => l.LayerEnabled == LayerEnabledEnum.Enabled && l.LayerType == LayerTypeEnum.Image);
        }

        /// <summary>
        /// The current layer wins when it is itself an enabled image layer. Otherwise the nearest
        /// enabled image layer beneath it is returned, or the topmost one when nothing is current.
        /// </summary>
        public ILayer GetLastImageLayerBeforeCurrent(IImageDocument document)
        {
            var currentLayer = document?.CurrentLayer;
            if (currentLayer is { LayerEnabled: LayerEnabledEnum.Enabled, LayerType: LayerTypeEnum.Image })
            {
                return currentLayer;
            }

            return currentLayer == null ? GetLastImageLayer(document) : GetLastImageLayerBeforeLayer(document, currentLayer.ID);
        }

        /// <summary>
        /// Samples temperature and tint at a pixel position from the topmost enabled image layer's
        /// source; null when there is no such layer or source.
        /// </summary>
        protected TemperatureTintData GetTemperatureTintBase(IImageDocument document, Point pixelPosition)
        {
            var lastImageLayer = GetLastImageLayer(document);

            return lastImageLayer?.ImageSource?.GetTemperatureTintForImagePoint(pixelPosition);
        }

        /// <summary>
        /// Same source, but the values are computed from a given pixel colour instead of a
        /// position.
        /// </summary>
        protected TemperatureTintData GetTemperatureTintBase(IImageDocument document, PixelRGBFloat pixel)
        {
            var lastImageLayer = GetLastImageLayer(document);

            return lastImageLayer?.ImageSource?.GetTemperatureTintForImagePixel(pixel);
        }

        /// <summary>
        /// Marks both the layer's mask state and its general state; a non-Layer argument does
        /// nothing.
        /// </summary>
        protected void ChangeLayerMaskStateBase(ILayer layer)
        {
            (layer as Layer)?.ChangeMaskState();
            (layer as Layer)?.ChangeState();
        }

        /// <summary>
        /// Marks the filter's mask state, then the layer and the filter's ancestor path. A null
        /// filter does nothing.
        /// </summary>
        protected void ChangeFilterMaskStateBase(IImageDocument document, IFilterDTO filter, uint layerID)
        {
            if (filter != null)
            {
                (filter as FilterDTO)?.ChangeMaskState();
                ChangeStatesIfFilterChanged(document, layerID, filter.ID);
            }
        }

        /// <summary>
        /// MaskUpdateModel performs the update and reports through maskChanged;
        /// LayerMaskChangedBase and FilterMaskChangedBase have the matching signature.
        /// </summary>
        protected void LayoutMaskUpdateBase(IImageDocument document, MaskUpdateParameters maskUpdateParameters, Action<IImageDocument, MaskUpdateParameters, BitmapSource, List<byte>> maskChanged)
        {
            var maskModel = new MaskUpdateModel(document, maskUpdateParameters, maskChanged);
            maskModel.Update();
        }

        /// <summary>
        /// When the layout is a Layer, the preview bitmap is stored in every case. A full update
        /// also stores the compressed mask if the layer's MaskState is not empty. When caching is
        /// requested, the mask is also added to the cache under parameters.MaskState. Returns null
        /// for layouts that are not layers.
        /// </summary>
        protected BitmapSource LayerMaskChangedBase(IImageDocument document, MaskUpdateParameters parameters, BitmapSource imageMask, List<byte> compressedMask)
        {
            BitmapSource bitmap = null;
            if (parameters?.Layout is Layer maskLayer)
            {
                maskLayer.ImageMask = imageMask;
                if (!parameters.IsUpdateOnlyPreview)
                {
                    if (maskLayer.MaskState != Guid.Empty)
                    {
                        maskLayer.Mask = compressedMask;
                    }

                    if (parameters.IsCacheMask)
                    {
                        document.CacheManager.AddMaskToResources(parameters.MaskState, compressedMask);

                        // The cached flag is set only when the layer's state still equals the key
                        // the mask was cached under.
                        if (maskLayer.MaskState != Guid.Empty && maskLayer.MaskState == parameters.MaskState)
                        {
                            maskLayer.SetMaskCachedFlag();
                        }
                    }
                }

                bitmap = imageMask;
            }

            return bitmap;
        }

        /// <summary>
        /// Finds the filter by scanning each layer's tree and stops at the first match. Caching
        /// also requires MaskHistoryInfo.IsReadyForCaching and records the cache key as
        /// HistoryMaskName, which SetMaskFromSourceBase later uses to fetch the mask from the
        /// cache.
        /// </summary>
        protected BitmapSource FilterMaskChangedBase(IImageDocument document, MaskUpdateParameters parameters, BitmapSource imageMask, List<byte> compressedMask)
        {
            BitmapSource bitmap = null;
            if (parameters?.Layout != null)
            {
                foreach (var layer in document.Layers)
                {
                    if ((GetFilterByID(document, layer.ID, parameters.Layout.ID) is FilterDTO filter))
                    {
                        filter.ImageMask = imageMask;
                        if (!parameters.IsUpdateOnlyPreview)
                        {
                            if (filter.MaskState != Guid.Empty)
                            {
                                filter.Mask = compressedMask;
                            }

                            if (parameters.IsCacheMask && parameters.Layout.MaskHistoryInfo.IsReadyForCaching)
                            {
                                document.CacheManager.AddMaskToResources(parameters.MaskState, compressedMask);
                                parameters.Layout.HistoryMaskName = parameters.MaskState;

                                if (filter.MaskState != Guid.Empty && filter.MaskState == parameters.MaskState)
                                {
                                    filter.SetMaskCachedFlag();
                                }
                            }
                        }

                        bitmap = imageMask;
                        break;
                    }
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Accepts only layer IDs. An unknown ID returns null instead of a task, so callers must
        /// check before awaiting.
        /// </summary>
        protected Task<MiplMaskEmptyParameters> GetMaskEmptyParametersBaseAsync(IImageDocument document, uint layerID)
        {
            var layer = GetLayer(document, layerID);

            if (layer == null)
            {
                return null;
            }

            var model = new GetEmptyMaskModel();

            return model.MaskGetIsEmptyAsync(document.ProcessingManager, layer.ID);
        }

        /// <summary>
        /// Queues the enable operation unconditionally, even when the on/off value is unchanged,
        /// then updates the model and reports whether the enum value changed. CheckLayerEnabled
        /// reaches this overload because it passes an ILayer.
        /// </summary>
        protected bool ChangeLayerEnabled(IImageDocument document, ILayer layer, LayerEnabledEnum layerEnabled)
        {
            var existingState = LayerEnableEnumConverter.ConvertToBool(layerEnabled);
            Enqueue(document, new SetLayerEnableOperation(layer.ID, existingState));

            var result = layer.LayerEnabled != layerEnabled;
            ((Layer)layer).LayerEnabled = layerEnabled;
            return result;
        }

        /// <summary>
        /// Groups parameter templates by EffectName, and each group becomes one processing effect
        /// with a new ID shared by its parameters. Example: [E1.a, E1.b, E2.c] produce two IDs and
        /// two AddEffectOperations. The document token is checked per parameter and throws when
        /// cancelled.
        /// </summary>
        private List<IEffectDTO> CreateFilterEffectsList(IImageDocument document, ILayer layer, uint parentID, List<IEffectDTO> infoEffectDTO)
        {
            var effects = new List<IEffectDTO>();
            var effectsGroups = infoEffectDTO.GroupBy(p => p.EffectName, x => x);
            foreach (var group in effectsGroups)
            {
                var effectID = document.NumberGeneratorService.GetNextID();
                var filterEffects = new List<EffectDTO>();
                foreach (var item in group)
                {
                    document.CancellationToken.ThrowIfCancellationRequested();
                    var filterEffect = CreateEffectDTO(layer, parentID, effectID, item);
                    filterEffects.Add(filterEffect);
                }

                // Registers the effect against the layer's image source, which requires the layer
                // to be a concrete Layer.
                CreateEffectInMipl(document, ((Layer) layer).ImageSource, parentID, effectID, group.Key, filterEffects);
                effects.AddRange(filterEffects);
            }

            return effects;
        }

        /// <summary>
        /// On raw image layers, Temperature and Tint are wrapped in NormalizedEffectDTO, which the
        /// history overload of InternalSetEffectParameter converts through normalized values. Other
        /// parameters are plain clones. The clone is bound to the layer, the parent filter and the
        /// shared effect ID before defaults are applied.
        /// </summary>
        private EffectDTO CreateEffectDTO(ILayer layer, uint parentID, uint effectID, IEffectDTO effect)
        {
            var effectDto = layer.IsRaw && layer.LayerType == LayerTypeEnum.Image &&
                            (effect.ParamName == "Temperature" || effect.ParamName == "Tint")
                ? new NormalizedEffectDTO((EffectDTO) effect.Clone())
                : (EffectDTO) effect.Clone();

            effectDto.EffectID = effectID;
            effectDto.LayerID = layer.ID;
            effectDto.FilterID = parentID;

            CheckEffectDefault(layer, effectDto);
            effectDto.ChangeState();

            return effectDto;
        }

        /// <summary>
        /// Only raw image layers take defaults from the image. The default is the image source's
        /// value for this effect and parameter, or 0 when the source or value is null. Effects
        /// flagged IsNonLinearForRaw first convert it to model units, and Value is then reset to
        /// the default.
        /// </summary>
        private void CheckEffectDefault(ILayer layer, EffectDTO effect)
        {
            if (!layer.IsRaw || layer.LayerType != LayerTypeEnum.Image)
            {
                return;
            }

            //BlackWhite filter parameters like temperature and sat are working like identity for raw 
            if (effect.EffectName == "MIPLBlackWhiteEffect")
            {
                return;
            }

            var image = ((Layer) layer).ImageSource;
            // After Dispose, the image is not queried and the effect keeps the default and value
            // from its template.
            if (_disposed)
            {
                return;
            }

            var defaultValue = image?.GetImageSpecificDefaultParameter(effect.EffectName, effect.ParamName) ?? 0;

            // Converter for temperature and tint for RAW
            if (effect.IsNonLinearForRaw)
            {
                effect.Default = effect.ConverterToModel(defaultValue, effect);
            }
            else
            {
                effect.Default = defaultValue;
            }

            effect.Value = effect.Default;
        }

        private FilterDTO CreateNewFilterBase(IImageDocument document, ILayer layer, uint parentID, string name, string nameOriginal, FilterType filterType,
            int filterOrderNumber, List<IEffectDTO> effectsDTO, List<EffectsGroup> effectsGroups, IExtendedReadOnlyCollection<IFilterDTO> subFilters, 
            IFilterDTO historyFilter, bool isFirstChild = false)
        {
            // Used with templates that are already IFilterDTO, such as workspace groups and
            // develop sub-filter children; the filter is never hidden. The steps are: take the
            // history ID or a new one, queue AddFilterLayerOperation under the parent, create the
            // effects, then recurse into sub-filters. A parent's add operation is therefore queued
            // before its children's.
            var id = historyFilter?.ID ?? document.NumberGeneratorService.GetNextID();
            var filterDto = new FilterDTO(filterType, name, nameOriginal, filterOrderNumber, effectsGroups, id, parentID, false, layer.ID);
            Enqueue(document, new AddFilterLayerOperation(parentID, id, isFirstChild));
            var historySubFilters = historyFilter?.SubFilters;

            filterDto.Effects = CreateFilterEffectsList(document, layer, id, effectsDTO);
            filterDto.SubFilters = CreateSubFilters(document, layer, filterDto.ID, subFilters, historySubFilters);

            return filterDto;
        }

        private FilterDTO CreateNewFilterBase(IImageDocument document, ILayer layer, uint parentID, string name, string nameOriginal, FilterType filterType,
            int filterOrderNumber, List<IEffectDTO> effectsDTO, List<EffectsGroup> effectsGroups, List<AdjustmentLayerInfo> subFilters, 
            IFilterDTO historyFilter, bool isFirstChild = false, bool isHidden = false)
        {
            // Same steps for AdjustmentLayerInfo templates, which carry raw names and an isHidden
            // flag; sub-filters are built by the info-based CreateSubFilters.
            var id = historyFilter?.ID ?? document.NumberGeneratorService.GetNextID();
            var filterDto = new FilterDTO(filterType, name, nameOriginal, filterOrderNumber, effectsGroups, id, parentID, isHidden, layer.ID);
            Enqueue(document, new AddFilterLayerOperation(parentID, id, isFirstChild));
            var historySubFilters = historyFilter?.SubFilters;

            filterDto.Effects = CreateFilterEffectsList(document, layer, id, effectsDTO);
            filterDto.SubFilters = CreateSubFilters(document, layer, filterDto.ID, subFilters, historySubFilters);

            return filterDto;
        }

        /// <summary>
        /// Resets the filter's own data and its whole sub-filter tree. It then reapplies develop
        /// parameters with no source, so a DevelopSettings filter gets the camera's default DCP
        /// profile again, and marks the path changed.
        /// </summary>
        private void ResetFilter(IImageDocument document, ILayer layer, FilterDTO filterDTO, CancellationToken cancellationToken)
        {
            ResetFilterData(document, filterDTO);
            ResetSubFilters(document, filterDTO.SubFilters);
            SetDevelopParameters(document, layer, null, filterDTO, cancellationToken);
            ChangeStatesIfFilterChanged(layer, filterDTO.ID);
        }

        /// <summary>
        /// Compares by reference against the entry at index 1, without checking that entry's layer
        /// type.
        /// </summary>
        private bool IsFirstAdjustmentLayer(IImageDocument document, Layer layer)
        {
            // The first adjustment layer is defined by position 1. With fewer than two layers
            // there is none.
            return document.Layers.Count > 1 && layer == document.Layers[1];
        }

        /// <summary>
        /// Copies a source filter onto a destination in three steps: properties first, then each
        /// source effect onto its matching destination effect, then recursively into sub-filters
        /// matched by FilterType. A null source resets the destination, except for lens correction,
        /// which is left as it is.
        /// </summary>
        private void InternalSetFilterValues(IImageDocument document, uint layerID, IFilterDTO filterSource, IFilterDTO filterDestination,
            CancellationToken cancellationToken, bool cacheOptionalData = true)
        {
            if (filterDestination == null)
            {
                return;
            }

            if (filterSource == null)
            {
                if (filterDestination.FilterType == FilterType.LensCorrection)
                {
                    return;
                }

                ResetFilterBase(document, filterDestination.ParentLayerID, filterDestination.ID, cancellationToken);
                return;
            }

            InternalSetFilterProperties(document, layerID, filterSource, filterDestination, cancellationToken);

            foreach (var effect in filterSource.Effects)
            {
                // When ApplicationHelper.IsAurora is true, only an exact ParamName and EffectName
                // match is used. Otherwise, if no exact match exists, the first effect with the
                // same ParamName is used.
                var destinationEffect = ApplicationHelper.IsAurora
                    ? filterDestination.Effects.FirstOrDefault(x => x.ParamName == effect.ParamName && x.EffectName == effect.EffectName)
                    : filterDestination.Effects.FirstOrDefault(x => x.ParamName == effect.ParamName && x.EffectName == effect.EffectName) ??
                      filterDestination.Effects.FirstOrDefault(x => x.ParamName == effect.ParamName);
                if (destinationEffect != null)
                {
                    InternalSetEffect(document, effect, destinationEffect, cancellationToken, cacheOptionalData);
                }
            }

            ((FilterDTO) filterDestination).ChangeState();
            if (filterSource.SubFilters == null || filterDestination.SubFilters == null)
            {
                return;
            }

            // Sub-filters are paired by type, so two sources of the same type both write onto the
            // first destination of that type. An unmatched type passes null and returns
            // immediately.
            for (int index = 0; index < filterSource.SubFilters.Count; index++)
            {
                var destinationSubFilter = filterDestination.SubFilters.FirstOrDefault(x => x.FilterType == filterSource.SubFilters[index].FilterType);

                InternalSetFilterValues(document, layerID, filterSource.SubFilters[index], destinationSubFilter, cancellationToken, cacheOptionalData);
            }
        }

        /// <summary>
        /// Each setter runs only on a real difference, so unchanged properties queue nothing;
        /// opacities within 1e-05 of each other count as equal. The setters look the filter up
        /// again by layerID and the destination's ID.
        /// </summary>
        private void InternalSetFilterProperties(IImageDocument document, uint layerID, IFilterDTO filterSource, IFilterDTO filterDestination, CancellationToken cancellationToken)
        {
            ((FilterDTO)filterDestination).SetIsHiddenFilter(filterSource.IsHidden);

            SetMaskFromSourceBase(document, filterSource, filterDestination, cancellationToken);

            if (filterSource.Opacity.IsNotCloseTo(filterDestination.Opacity, 1e-05))
            {
                SetFilterOpacityBase(document, layerID, filterDestination.ID, filterSource.Opacity);
            }

            if (filterSource.BlendMode != filterDestination.BlendMode)
            {
                SetFilterBlendModeBase(document, layerID, filterDestination.ID, filterSource.BlendMode);
            }

            if (filterSource.LayerEnabled != filterDestination.LayerEnabled)
            {
                SetFilterEnabledBase(document, layerID, filterDestination.ID, filterSource.LayerEnabled == LayerEnabledEnum.Enabled);
            }
        }

        /// <summary>
        /// A mask is copied when MaskState or HistoryMaskName differ. The cached mask is fetched by
        /// the source's HistoryMaskName, and the destination adopts the source's state and name.
        /// Strokes are replayed only if there is a cached mask, an existing mask, or non-empty
        /// stroke history on either side. Returns whether the states differed, even when nothing
        /// was replayed.
        /// </summary>
        protected bool SetMaskFromSourceBase(IImageDocument document, IMaskInfo maskSource, ILayout maskDestination, CancellationToken cancellationToken)
        {
            bool isMaskSetup = false;

            if (!maskDestination.MaskState.Equals(maskSource.MaskState) || !maskDestination.HistoryMaskName.Equals(maskSource.HistoryMaskName))
            {
                isMaskSetup = true;

                var mask = document.CacheManager.GetMaskFromResources(maskSource.HistoryMaskName, cancellationToken);
                maskDestination.SetMaskStateFromHistory(maskSource.MaskState, maskSource.HistoryMaskName);

                // When both sides are empty, nothing is queued, and the destination's Mask and
                // stroke history stay as they were.
                if ((mask != null || maskDestination.Mask != null) || (maskDestination.MaskHistoryInfo?.IsEmpty() == false || maskSource.MaskHistoryInfo?.IsEmpty() == false))
                {
                    SetMaskFromStrokesBase(document, maskDestination, maskSource.MaskHistoryInfo);
                    maskDestination.Mask = mask;
                    maskDestination.MaskHistoryInfo = maskSource.MaskHistoryInfo;
                }
            }

            return isMaskSetup;
        }

        /// <summary>
        /// Develop settings keep their effects in sub-filters. The effects of each side's
        /// sub-filters are flattened into one list and matched by ParamName alone, whichever
        /// sub-filter or effect holds them. It returns early unless both sides are DevelopSettings
        /// with sub-filters, and it ends by reapplying the layer's develop flags and the source's
        /// DCP profile.
        /// </summary>
        private void InternalSetDevelopFilterValues(IImageDocument document, uint layerID, IFilterDTO filterSource, IFilterDTO filterDestination, 
            CancellationToken cancellationToken)
        {
            if (filterDestination == null || filterSource == null ||
                filterSource.SubFilters == null || filterDestination.SubFilters == null ||
                filterSource.FilterType != FilterType.DevelopSettings || filterSource.FilterType != filterDestination.FilterType)
            {
                return;
            }

            InternalSetFilterProperties(document, layerID, filterSource, filterDestination, cancellationToken);

            var listSourceEffects = new List<IEffectDTO>();
            filterSource.SubFilters
            .ForEachNullSafe(x =>
            {
                listSourceEffects.AddRange(x.Effects);
            });

            var listDestinationEffects = new List<IEffectDTO>();
            filterDestination.SubFilters
            .ForEachNullSafe(x =>
            {
                listDestinationEffects.AddRange(x.Effects);
            });

            foreach (var effect in listSourceEffects)
            {
                var destinationEffect = listDestinationEffects.FirstOrDefault(x => x.ParamName == effect.ParamName);
                if (destinationEffect != null)
                {
                    InternalSetEffect(document, effect, destinationEffect, cancellationToken);
                }
            }

            var layer = document.Layers.Find(x => x.ID == layerID);

            if (layer == null)
            {
                return;
            }

            SetDevelopParameters(document, layer, filterSource, filterDestination, cancellationToken);
        }

        /// <summary>
        /// Returns without copying when IsEffectChanged is false on both sides, so such effects
        /// queue nothing. Otherwise it sets the optional data info, then the optional data, then
        /// the value. A NormalizedEffectDTO source goes through the normalizing overload, and any
        /// other source passes its plain Value.
        /// </summary>
        private void InternalSetEffect(IImageDocument document, IEffectDTO effectSource, IEffectDTO effectDestination, CancellationToken cancellationToken,  bool cacheOptionalData = true)
        {
            if (effectDestination == null || effectSource == null)
            {
                return;
            }

            var hasEffectSourceValueChanged = ((EffectDTO) effectSource).IsEffectChanged();
            var hasEffectDestinationValueChanged = ((EffectDTO) effectDestination).IsEffectChanged();
            if (!hasEffectSourceValueChanged && !hasEffectDestinationValueChanged)
            {
                return;
            }

            InternalSetParameterOptionalDataInfo(effectDestination, effectSource.OptionalDataInfo); //OptionalDataInfo must be set before OptionalData, since OptionalDataInfo containes server texture id
            InternalSetParameterOptionalData(document, effectDestination, effectSource.OptionalData, cancellationToken, cacheOptionalData);
            if (effectSource is NormalizedEffectDTO)
            {
                InternalSetEffectParameter(document, effectDestination, effectSource, false);
            }
            else
            {
                InternalSetEffectParameter(document, effectDestination, effectSource.Value, false);
            }

            effectDestination.ChangeState();
        }
        /// <summary>
        /// Resolves an effect DTO to the model's instance by layer, filter, ParamName and
        /// EffectName; null when the filter cannot be found.
        /// </summary>
        private IEffectDTO GetEffectDTO(IImageDocument document, IEffectDTO effectSource)
        {
            var layerID = ((EffectDTO) effectSource).LayerID;
            var filterID = ((EffectDTO) effectSource).FilterID;
            var filter = GetFilterByID(document, layerID, filterID);

            var effectDTO = filter?.Effects.Find(y => y.ParamName == effectSource.ParamName && y.EffectName == effectSource.EffectName);

            return effectDTO;
        }

        /// <summary>
        /// Takes the first effect with the parameter name across the develop filter's direct
        /// sub-filters. For the three switch parameters, the layer's DevelopParameters are updated
        /// too, and SetDevelopParameters reapplies them after a reset. If no effect matches,
        /// neither the layer nor processing is changed. The value is sent as float with clearCache
        /// true.
        /// </summary>
        internal void SetDevelopParameterValue(IImageDocument document, ILayer layer, IFilterDTO developFilter, string paramName, double value)
        {
            IEffectDTO effect = null;
            foreach (var filter in developFilter.SubFilters)
            {
                effect = filter.Effects.FirstOrDefault(y => y.ParamName == paramName);
                if (effect != null)
                {
                    break;
                }
            }

            if (effect == null)
            {
                return;
            }

            switch (paramName)
            {
                case "DefringeOn":
                    layer.DevelopParameters.Defringe = value;
                    break;
                case "AutoLensCorrectionOn":
                    layer.DevelopParameters.FixLensDistortion = value;
                    break;
                case "ChromaticAberrationOn":
                    layer.DevelopParameters.RemoveChromaticAberration = value;
                    break;
            }

            ((EffectDTO) effect).Value = value;
            var newEffect = (IEffectMIPL) effect;
            SetEffectParameter(document, newEffect.FilterID, newEffect.EffectID, paramName, (float) value, newEffect.EffectName, true);
        }

        /// <summary>
        /// For a normalized effect on an image layer, the history's normalized value is copied over
        /// and denormalized against this effect's own Default, so the applied value follows this
        /// effect's default. A NaN NormalizedValue is first computed from the history value and
        /// stored back on the history effect. Every other case applies the history's plain Value.
        /// </summary>
        private IEffectDTO InternalSetEffectParameter(IImageDocument document, IEffectDTO effectDTO, IEffectDTO historyEffect, bool clearCache = false)
        {
            if (!(effectDTO is NormalizedEffectDTO normalizedEffectDto) || !(historyEffect is NormalizedEffectDTO normalizedHistoryEffect))
            {
                return InternalSetEffectParameter(document, effectDTO, historyEffect.Value, clearCache);
            }

            var layer = GetLayer(document, normalizedEffectDto.LayerID);

            if (layer == null || layer.LayerType != LayerTypeEnum.Image)
            {
                return InternalSetEffectParameter(document, effectDTO, historyEffect.Value, clearCache);
            }

            if (double.IsNaN(normalizedHistoryEffect.NormalizedValue))
            {
                normalizedHistoryEffect.NormalizedValue = EffectDTONormalizeValueHelper.NormalizeValue(normalizedHistoryEffect, normalizedEffectDto.Default);
            }

            normalizedEffectDto.NormalizedValue = normalizedHistoryEffect.NormalizedValue;

            var denormalizedValue = EffectDTONormalizeValueHelper.DenormalizeValue(normalizedHistoryEffect, normalizedEffectDto.Default);

            return InternalSetEffectParameter(document, normalizedEffectDto, denormalizedValue, clearCache);
        }

        /// <summary>
        /// Writes the value to the model, then queues it as a float from GetValue with the effect's
        /// own filter and effect IDs. clearCache is passed through to the operation.
        /// </summary>
        private IEffectDTO InternalSetEffectParameter(IImageDocument document, IEffectDTO effectDTO, double value, bool clearCache = false)
        {
            ((EffectDTO) effectDTO).Value = value;
            var newEffect = (IEffectMIPL) effectDTO;
            SetEffectParameter(document, newEffect.FilterID, newEffect.EffectID, newEffect.ParamName, newEffect.GetValue(), newEffect.EffectName, clearCache);

            return effectDTO;
        }

        /// <summary>
        /// A null value changes nothing and returns null. The model stores the cached copy, or the
        /// value itself when caching is off. Processing receives the value as passed in, keyed by
        /// parameter name, with OptionalDataInfo added under TextureInfo when it is set.
        /// </summary>
        private IEffectDTO InternalSetParameterOptionalData(IImageDocument document, IEffectDTO effectDTO, object optionalData,
            CancellationToken cancellationToken, bool cacheOptionalData = true)
        {
            if (optionalData == null)
            {
                return null;
            }

            if (cacheOptionalData)
            {
                var cachedData = CacheOptionalData(document, effectDTO, optionalData, cancellationToken);
                ((EffectDTO) effectDTO).OptionalData = cachedData;
            }
            else
            {
                ((EffectDTO) effectDTO).OptionalData = optionalData;
            }

            var newEffect = (IEffectMIPL) effectDTO;

            var data = new Dictionary<string, object> {{newEffect.ParamName, optionalData}};
            if (effectDTO.OptionalDataInfo != null)
            {
                data.Add("TextureInfo", effectDTO.OptionalDataInfo);
            }

            SetParameterOptionalData(document, newEffect.FilterID, newEffect.EffectID, data);

            return effectDTO;
        }

        private IEffectDTO InternalSetParameterOptionalDataInfo(IEffectDTO effectDTO, string optionalDataInfo)
        {
            effectDTO.OptionalDataInfo = optionalDataInfo;
            return effectDTO;
        }

        /// <summary>
        /// Applies the backward-disable rule. An Enabled layer above the current one becomes
        /// DisabledForBackward, a DisabledForBackward layer at or below the current one becomes
        /// Enabled again, and Disabled stays Disabled. Example: with current index 1, an Enabled
        /// layer at index 3 turns DisabledForBackward, and a DisabledForBackward layer at index 1
        /// turns Enabled.
        /// </summary>
        private bool CheckLayerEnabled(IImageDocument document, ILayer layer, int indexCurrentLayer)
        {
            var indexLayer = document.Layers.IndexOf(layer);

            switch (layer.LayerEnabled)
            {
                case LayerEnabledEnum.Disabled:
                    // Because the enum value is unchanged, this returns false, but the ILayer
                    // overload still queues a disable operation.
                    return ChangeLayerEnabled(document, layer, LayerEnabledEnum.Disabled);
                case LayerEnabledEnum.DisabledForBackward:
                {
                    if (indexCurrentLayer >= indexLayer)
                    {
                        return ChangeLayerEnabled(document, layer, LayerEnabledEnum.Enabled);
                    }

                    break;
                }
                case LayerEnabledEnum.Enabled:
                {
                    if (indexCurrentLayer < indexLayer)
                    {
                        return ChangeLayerEnabled(document, layer, LayerEnabledEnum.DisabledForBackward);
                    }

                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Iterates a copy of the list and resets each filter in place; none is removed. The layer
        /// is marked once at the end.
        /// </summary>
        private void ResetFilterGroup(IImageDocument document, Layer layer, CancellationToken cancellationToken)
        {
            foreach (var filterDTO in layer.FiltersGroup.Filters.ToList())
            {
                ResetFilter(document, layer, filterDTO as FilterDTO, cancellationToken);
            }

            layer.ChangeState();
        }

        /// <summary>
        /// Compares the boolean meaning of the old and new states and queues only when it flips.
        /// Two enum values that convert to the same bool change the model and return true without
        /// queuing anything.
        /// </summary>
        private bool ChangeLayerEnabled(IImageDocument document, Layer layer, LayerEnabledEnum layerEnabled)
        {
            var wasPreviousLayerEnabled = LayerEnableEnumConverter.ConvertToBool(layer.LayerEnabled);
            var existingState = LayerEnableEnumConverter.ConvertToBool(layerEnabled);

            if (wasPreviousLayerEnabled != existingState)
            {
                Enqueue(document, new SetLayerEnableOperation(layer.ID, existingState));
            }

            if (layer.LayerEnabled != layerEnabled)
            {
                layer.LayerEnabled = layerEnabled;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Raw image paths are copied into the document cache. When that yields a path, a 200×200
        /// preview is loaded and registered for the filter, and the cached path replaces the given
        /// one. Raw pp3 paths are only copied into the cache. Every other type is copied by
        /// CopyOptionalData according to OptionalDataType.
        /// </summary>
        private object CacheOptionalData(IImageDocument document, IEffectDTO effect, object optionalData, CancellationToken cancellationToken)
        {
            switch (effect.OptionalDataType)
            {
                case OptionalDataTypes.RawImagePath:
                {
                    var path = document.CacheManager.AddImageFileToCache(optionalData as string, false);
                    if (!string.IsNullOrEmpty(path))
                    {
                        var preview = LoadingPreview(path, cancellationToken);
                        if (preview != null)
                        {
                            document.CacheManager.AddPreviewToFiltersPreviewCollection(((IEffectMIPL) effect).FilterID, path, optionalData as string, preview);
                        }
                    }

                    return path;
                }
                case OptionalDataTypes.RawPp3Path:
                {
                    var path = document.CacheManager.AddImageFileToCache(optionalData as string, false);
                    return path;
                }
                default:
                    return CopyOptionalData.Copy(optionalData, effect.OptionalDataType);
            }
        }

        /// <summary>
        /// Resolves IPreviewLoader from the container on every call, and throws
        /// OperationCanceledException if the token is already cancelled before loading.
        /// </summary>
        protected virtual IPreviewImage LoadingPreview(string imagePath, CancellationToken cancellationToken)
        {
            var size = new Size(200, 200);
            var previewLoader = IOContainer.Instance.Resolve<IPreviewLoader>();
            cancellationToken.ThrowIfCancellationRequested();

            return previewLoader.GetPreview(imagePath, size);
        }

        /// <summary>
        /// Goes through the committed path, so inside a batch the effect registration waits with
        /// the filter's add operation.
        /// </summary>
        private void CreateEffectInMipl(IImageDocument document, IMiplImage image, uint filterID, uint effectID, string effectIdentifier, IEnumerable<EffectDTO> parameters)
        {
            Enqueue(document, new AddEffectOperation(image, filterID, effectID, effectIdentifier, parameters));
        }

        private void SetFillMaskWith(IImageDocument document, uint filterID, float value)
        {
            Enqueue(document, new CreateMaskWithSizeOperation(filterID, value));
        }

        /// <summary>
        /// Only checks that the layer exists; the value goes to the zoom queue with a zoom render,
        /// as PrepareFilterDodgeBurnBase needs.
        /// </summary>
        private void SetEffectParameterForDodgeBurn(IImageDocument document, uint layerID, uint filterID, uint effectID, string parameterName, float newValue, string effectName)
        {
            var layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            EnqueueOperationOnlyForZoom(document, new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, effectName));
        }

        /// <summary>
        /// Committed route: batched, or sent to all main processors with a render.
        /// </summary>
        private void SetEffectParameter(IImageDocument document, uint filterID, uint effectID, string parameterName, float newValue, string effectName, bool clearCache = false)
        {
            Enqueue(document, new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, effectName, clearCache));
        }

        /// <summary>
        /// Preview route: low-resolution processor only, with a low render.
        /// </summary>
        private void SetPreviewEffectParameter(IImageDocument document, uint filterID, uint effectID, string parameterName, float newValue, string effectName)
        {
            EnqueuePreview(document, new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, effectName));
        }

        /// <summary>
        /// Zoom-only route with a zoom render, for previews that skip the low-resolution processor.
        /// </summary>
        private void SetPreviewEffectParameterWithoutLowRes(IImageDocument document, uint filterID, uint effectID, string parameterName, float newValue, string effectName)
        {
            EnqueueOperationOnlyForZoom(document, new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, effectName));
        }

        /// <summary>
        /// Committed route carrying a dictionary, so the TextureInfo entry travels with the data.
        /// </summary>
        private void SetParameterOptionalData(IImageDocument document, uint filterID, uint effectID, Dictionary<string, object> parameters)
        {
            Enqueue(document, new SetOptionalDataParameterOperation(filterID, effectID, parameters));
        }

        /// <summary>
        /// Preview route with a single named parameter on the low-resolution queue.
        /// </summary>
        private void SetPreviewParameterOptionalData(IImageDocument document, uint filterID, uint effectID, string parameterName, object optionalData)
        {
            EnqueuePreview(document, new SetOptionalDataParameterOperation(filterID, effectID, parameterName, optionalData));
        }

        /// <summary>
        /// The model is reset first, so the blend mode and opacity queued next are the reset
        /// values. ResetFilterOperation then resets the processor-side filter.
        /// </summary>
        private void ResetFilterData(IImageDocument document, FilterDTO filter)
        {
            filter.Reset();
            Enqueue(document, new SetBlendModeOperation(filter.ID, filter.BlendMode));
            Enqueue(document, new SetLayerOpacityOperation(filter.ID, filter.Opacity));
            Enqueue(document, new ResetFilterOperation(filter.ID));
        }

        /// <summary>
        /// Depth-first: children are reset before their parent. DodgeLayer sub-filters also get
        /// their mask cleared on the processing side by a SetMaskOperation with null.
        /// </summary>
        private void ResetSubFilters(IImageDocument document, IReadOnlyCollection<IFilterDTO> subFilterList)
        {
            if (subFilterList != null)
            {
                subFilterList.ForEachNullSafe(filter =>
                {
                    ResetSubFilters(document, filter.SubFilters);
                    ResetFilterData(document, filter as FilterDTO);

                    if (filter.FilterType == FilterType.DodgeLayer)
                    {
                        Enqueue(document, new SetMaskOperation(filter.ID, null));
                    }
                });
            }
        }

        /// <summary>
        /// Returns the existing top-level LensCorrection filter when there is one. Otherwise it is
        /// created only when isCreate is true, as the first child, through AddFilter so develop
        /// parameters are applied.
        /// </summary>
        private IFilterDTO GetLensCorrection(IImageDocument document, Layer layer, CancellationToken cancellationToken, bool isCreate = false)
        {
            if (layer == null)
            {
                return null;
            }

            var filter = layer.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == FilterType.LensCorrection);
            if (filter != null)
            {
                return filter;
            }

            var filterInfo = _filtersInfo.GetAdjustmentLayerInfo(FilterType.LensCorrection);

            if (filterInfo == null)
            {
                return null;
            }

            if (isCreate)
            {
                var correctionFilter = AddFilter(document, layer, filterInfo, null, cancellationToken, true);
                return correctionFilter;
            }

            return null;
        }

        private IFilterDTO GetSunLightRays(Layer layer)
        {
            return layer?.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == FilterType.SunLightRaysLayer);
        }

        /// <summary>
        /// The private counterpart of AddFilterBase, used by AddInitialFilters and
        /// GetLensCorrection. It derives the type from the info's Identifier, does not check for an
        /// existing DevelopSettings, lets the caller choose first position and hidden state, and
        /// applies develop parameters after inserting.
        /// </summary>
        private IFilterDTO AddFilter(IImageDocument document, ILayer layer, AdjustmentLayerInfo filterInfo, IFilterDTO historyFilter, CancellationToken cancellationToken, bool isFirstChild, bool isHidden = false)
        {
            if (filterInfo == null)
            {
                return null;
            }

            var filterType = FilterTypeExtensions.ToFilterType(filterInfo.Identifier);
            var effects = filterInfo.GetEffects(layer.LayerType, layer.IsRaw);

            var name = filterInfo.Name;
            if (layer.IsRaw && !string.IsNullOrEmpty(filterInfo.NameRaw))
            {
                name = filterInfo.NameRaw;
            }

            var nameOriginal = filterInfo.NameOriginal;
            if (layer.IsRaw && !string.IsNullOrEmpty(filterInfo.NameRawOriginal))
            {
                nameOriginal = filterInfo.NameRawOriginal;
            }

            var filter = CreateNewFilterBase(document, layer, layer.ID, name, nameOriginal, filterType, filterInfo.Order,
                effects, filterInfo.EffectsGroups, filterInfo.Child, historyFilter, isFirstChild, isHidden);

            if (isFirstChild)
            {
                layer.FiltersGroup.Insert(0, filter);
            }
            else
            {
                layer.FiltersGroup.Add(filter);
            }

            SetDevelopParameters(document, layer, historyFilter, filter, cancellationToken);
            ((Layer)layer).ChangeState();

            return filter;
        }

        /// <summary>
        /// Adding settings in Mipl for Develop filter
        /// Set effect values for auto lens correction, defringe and chromatic aberrations
        /// </summary>
        private void SetDevelopParameters(IImageDocument document, ILayer layer, IFilterDTO filterSource, IFilterDTO filterDest, CancellationToken cancellationToken)
        {
            if (filterDest.FilterType != FilterType.DevelopSettings)
            {
                return;
            }

            // The layer's stored flags are pushed onto the develop filter first, so a freshly
            // created or reset filter matches the layer's DevelopParameters.
            SetDevelopParameterValue(document, layer, filterDest, "AutoLensCorrectionOn", layer.DevelopParameters.FixLensDistortion);
            SetDevelopParameterValue(document, layer, filterDest, "ChromaticAberrationOn", layer.DevelopParameters.RemoveChromaticAberration);
            SetDevelopParameterValue(document, layer, filterDest, "DefringeOn", layer.DevelopParameters.Defringe);

            var dcpEffect = GetDcpEffect(filterDest, layer.IsRaw);
            // Image info is read only for image layers. Adjustment layers pass null, which makes
            // SetDefaultDcp return without setting a profile.
            var imageInfo = layer.LayerType == LayerTypeEnum.Image ? document.ImageStorage.GetImageInfo(layer, cancellationToken) : null;
            // Without a source, the camera's default profile is used; with a source, its profile
            // is copied through SetDcp.
            if (filterSource == null)
            {
                SetDefaultDcp(document, dcpEffect, cancellationToken, imageInfo);
                return;
            }

            var dcpEffectSrc = GetDcpEffect(filterSource, layer.IsRaw);
            SetDcp(document, dcpEffect, dcpEffectSrc, cancellationToken);
        }

        /// <summary>
        /// Does nothing until the image load state reports a valid initial state, and only acts on
        /// an effect whose ParamName is Texture. Both the source's optional data and its info
        /// string are applied to the destination.
        /// </summary>
        private void SetDcp(IImageDocument document, IEffectDTO dcpEffect, IEffectDTO dcpEffectSrc, CancellationToken cancellationToken)
        {
            if (!document.ImageStorage.ImageState.GetImageLoadState().IsValidInitialState)
            {
                return;
            }

            if (dcpEffect == null || dcpEffect.ParamName != "Texture")
            {
                return;
            }

            SetParameterOptionalDataBase(document, dcpEffect, dcpEffectSrc.OptionalData, cancellationToken);
            SetParameterOptionalDataInfoBase(document, dcpEffect, dcpEffectSrc.OptionalDataInfo);
        }

        /// <summary>
        /// Chooses the default profile from imageInfo's camera name and model, and uses that same
        /// value as both the optional data and the info string.
        /// </summary>
        private void SetDefaultDcp(IImageDocument document, IEffectDTO dcpEffect, CancellationToken cancellationToken, ImageInfo imageInfo = null)
        {
            if (!document.ImageStorage.ImageState.GetImageLoadState().IsValidInitialState)
            {
                return;
            }

            if (dcpEffect == null || imageInfo == null || dcpEffect.ParamName != "Texture")
            {
                return;
            }

            var cameraMaker = imageInfo.CameraName;
            var cameraModel = imageInfo.CameraModel;
            var defaultProfile = DcpFilesCollection.GetDefaultProfile(cameraMaker, cameraModel);

            SetParameterOptionalDataBase(document, dcpEffect, defaultProfile, cancellationToken);
            SetParameterOptionalDataInfoBase(document, dcpEffect, defaultProfile);
        }

        /// <summary>
        /// Null for non-raw images. Otherwise it searches top-level filters and their direct
        /// sub-filters for DevelopSettings, then returns its Texture effect.
        /// </summary>
        protected IEffectDTO GetDcpEffectBase(IFiltersGroupDTO filtersGroup, bool isRaw)
        {
            if (!isRaw)
            {
                return null;
            }

            var filterFilter = GetAllFiltersWithSubFilters(filtersGroup).FirstOrDefault(filter => filter.FilterType == FilterType.DevelopSettings);
            if (filterFilter == null)
            {
                return null;
            }

            var dcpEffect = GetDcpEffect(filterFilter, isRaw);
            return dcpEffect;
        }

        /// <summary>
        /// Accepts DevelopSettings or SubLayerForDevelop. It scans the filter's effects plus one
        /// level of sub-filter effects and returns the first whose ParamName is Texture.
        /// </summary>
        private IEffectDTO GetDcpEffect(IFilterDTO filter, bool isRaw)
        {
            if (!isRaw || filter == null || (
                    filter.FilterType != FilterType.DevelopSettings && filter.FilterType != FilterType.SubLayerForDevelop))
            {
                return null;
            }

            var effects = GetAllEffectsWithSublayers(filter);
            var dcpEffect = effects.FirstOrDefault(effect => effect.ParamName == "Texture");

            return dcpEffect;
        }

        /// <summary>
        /// One level deep only: the top-level filters followed by their direct sub-filters;
        /// grandchildren are not included.
        /// </summary>
        private List<IFilterDTO> GetAllFiltersWithSubFilters(IFiltersGroupDTO filtersGroup)
        {
            var allFilters = new List<IFilterDTO>(filtersGroup.Filters);
            filtersGroup.Filters.ToList().ForEachNullSafe(filter =>
            {
                allFilters.AddRange(filter.SubFilters ?? new ExtendedReadOnlyCollection<IFilterDTO>());
            });

            return allFilters;
        }

        /// <summary>
        /// The filter's own effects come first, then those of its direct sub-filters; deeper levels
        /// are not included.
        /// </summary>
        private List<IEffectDTO> GetAllEffectsWithSublayers(IFilterDTO filter)
        {
            var allEffects = new List<IEffectDTO>(filter.Effects);

            var subLayers = filter.SubFilters;
            if (subLayers == null)
            {
                return allEffects;
            }

            subLayers.ForEachNullSafe(sublayer =>
            {
                allEffects.AddRange(sublayer.Effects);
            });

            return allEffects;
        }

        /// <summary>
        /// When history sub-filters exist, they replace the template list entirely and also supply
        /// each entry's name, original name and ID. Otherwise the template list is used with new
        /// IDs. Effects and nested sub-filters come from whichever list was chosen.
        /// </summary>
        private IExtendedReadOnlyCollection<IFilterDTO> CreateSubFilters(IImageDocument document, ILayer layer, uint parentID,
            IExtendedReadOnlyCollection<IFilterDTO> subFilters, IExtendedReadOnlyCollection<IFilterDTO> historySubFilter)
        {
            var listSubFilters = subFilters;
            if (historySubFilter != null)
            {
                listSubFilters = historySubFilter;
            }

            if (listSubFilters == null)
            {
                return null;
            }

            var filters = new List<IFilterDTO>();
            for (int index = 0; index < listSubFilters.Count; index++)
            {
                var filter = listSubFilters[index];
                IFilterDTO historySubFilter1 = null;
                var filterName = filter.Name;
                if (historySubFilter != null)
                {
                    historySubFilter1 = historySubFilter[index];
                    filterName = historySubFilter[index].Name;
                }

                var filterNameOriginal = filter.NameOriginal;
                if (historySubFilter != null)
                {
                    historySubFilter1 = historySubFilter[index];
                    filterNameOriginal = historySubFilter[index].NameOriginal;
                }

                var newFilter = CreateNewFilterBase(document, layer, parentID, filterName, filterNameOriginal, filter.FilterType, filter.OrderNumber,
                    filter.Effects.ToList(), filter.EffectsGroups, filter.SubFilters, historySubFilter1);

                filters.Add(newFilter);
            }

            return filters.ToExtendedReadOnly();
        }

        /// <summary>
        /// For DevelopSettings, returns the existing filter unhidden and marks it and its layer
        /// changed, so AddFilterBase never adds a second one. Returns null for other types, or when
        /// the layer has none yet.
        /// </summary>
        private IFilterDTO CheckDevelopAdjustmentLayer(FilterType filterType, ILayer layer)
        {
            if (filterType != FilterType.DevelopSettings)
            {
                return null;
            }

            var existedDevelopsFilters = layer.FiltersGroup.Filters.FirstOrDefault(filter => filter.FilterType == FilterType.DevelopSettings);
            if (existedDevelopsFilters == null)
            {
                return null;
            }

            ((FilterDTO)existedDevelopsFilters).SetIsHiddenFilter(false);
            ((FilterDTO)existedDevelopsFilters).ChangeState();
            ((Layer)layer).ChangeState();
            return existedDevelopsFilters;
        }

        /// <summary>
        /// DevelopSettings, SubLayerForDevelop and SubLayerForUpright filters are removable only on
        /// adjustment layers; elsewhere they are hidden and reset and null is returned. For a
        /// removable filter, the operation is queued and its index recorded, but the caller takes
        /// it out of the group. Filters from that index onward are marked, and for hidden filters
        /// the marking starts at 0.
        /// </summary>
        private IFilterDTO RemoveFilterFromLayer(IImageDocument document, ILayer layer, IFilterDTO filter, CancellationToken cancellationToken)
        {
            // && binds before ||, so the type test and the adjustment-layer test are alternatives:
            // any filter on an adjustment layer is removable.
            var isCanRemoveFilter = filter.FilterType != FilterType.DevelopSettings && filter.FilterType != FilterType.SubLayerForDevelop
                                                                                    && filter.FilterType != FilterType.SubLayerForUpright || layer.LayerType == LayerTypeEnum.Adjustment;
            var currentPos = 0;
            IFilterDTO result = null;
            if (isCanRemoveFilter)
            {
                Enqueue(document, new RemoveFilterOperation(filter.ID));
                currentPos = layer.FiltersGroup.Filters.IndexOf(filter);
                result = filter;
            }
            else
            {
                var filterDevelop = (FilterDTO) filter;
                filterDevelop.SetIsHiddenFilter(true);
                ResetFilter(document, layer, filterDevelop, cancellationToken);
            }

            (layer as Layer)?.ChangeState();
            ChangeFiltersStateAfterPos(layer, currentPos);

            return result;
        }

        /// <summary>
        /// Only DevelopSettings is placed at position 0 as a first child; every other type is
        /// appended.
        /// </summary>
        private bool IsFilterCanAddInFirstPosition(FilterType filterType)
        {
            return filterType switch
            {
                FilterType.DevelopSettings => true,
                _ => false
            };
        }

        /// <summary>
        /// Names and effects always come from the template info, with raw names on raw layers. A
        /// history sub-filter at the same index only supplies its ID and, further down, its
        /// children's IDs. History is indexed by position, so it needs at least as many entries as
        /// the template.
        /// </summary>
        private IExtendedReadOnlyCollection<IFilterDTO> CreateSubFilters(IImageDocument document, ILayer layer, uint parentID,
            List<AdjustmentLayerInfo> subFilters, IExtendedReadOnlyCollection<IFilterDTO> historySubFilter)
        {
            if (subFilters == null)
            {
                return null;
            }

            var filters = new List<IFilterDTO>();
            for (int index = 0; index < subFilters.Count; index++)
            {
                var filter = subFilters[index];
                IFilterDTO historySubFilter1 = null;
                if (historySubFilter != null)
                {
                    historySubFilter1 = historySubFilter[index];
                }

                var filterName = filter.Name;
                if (layer.IsRaw && !string.IsNullOrEmpty(filter.NameRaw))
                {
                    filterName = filter.NameRaw;
                }

                var filterNameOriginal = filter.NameOriginal;
                if (layer.IsRaw && !string.IsNullOrEmpty(filter.NameRawOriginal))
                {
                    filterNameOriginal = filter.NameRawOriginal;
                }

                var newFilter = CreateNewFilterBase(document, layer, parentID, filterName, filterNameOriginal, filter.FilterType, filter.Order, filter.GetEffects(layer.LayerType, layer.IsRaw).ToList(),
                    filter.EffectsGroups, filter.Child, historySubFilter1);

                filters.Add(newFilter);
            }

            return filters.ToExtendedReadOnly();
        }

        /// <summary>
        /// Checks the top level first, then searches depth-first through the whole tree, top-level
        /// entries included again. Returns null for an unknown layer or ID.
        /// </summary>
        protected IFilterDTO GetFilterByID(IImageDocument document, uint layerID, uint filterID)
        {
            var layer = document.Layers?.Find(x => x.ID == layerID);

            if (layer == null)
            {
                return null;
            }

            var result = layer.FiltersGroup.Filters.ToList().Find(x => x.ID == filterID);
            if (result != null)
            {
                return result;
            }

            return GetFilterByID(filterID, layer.FiltersGroup.Filters.ToExtendedReadOnly());
        }

        /// <summary>
        /// Depth-first, pre-order search: each filter is compared before its sub-filters, and the
        /// first match in that order wins.
        /// </summary>
        private IFilterDTO GetFilterByID(uint filterID, IExtendedReadOnlyCollection<IFilterDTO> filtersList)
        {
            if (filtersList == null)
            {
                return null;
            }

            for (int index = 0; index < filtersList.Count; index++)
            {
                if (filtersList[index].ID == filterID)
                {
                    return filtersList[index];
                }

                var childFilter = GetFilterByID(filterID, filtersList[index].SubFilters);
                if (childFilter != null)
                {
                    return childFilter;
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves the layer by ID and does nothing when it is missing.
        /// </summary>
        private void ChangeStatesIfFilterChanged(IImageDocument document, uint layerID, uint filterID)
        {
            var layer = document.Layers.Find(x => x.ID == layerID);

            if (layer == null)
            {
                return;
            }

            ChangeStatesIfFilterChanged(layer, filterID);
        }

        /// <summary>
        /// Requires a concrete Layer, since the result of the as-cast is used directly. A top-level
        /// match marks only that filter; a nested match marks it and each ancestor through
        /// GetChangeStateFilterByID.
        /// </summary>
        private void ChangeStatesIfFilterChanged(ILayer layer, uint filterID)
        {
            (layer as Layer).ChangeState();
            var result = layer.FiltersGroup.Filters.ToList().Find(x => x.ID == filterID);

            if (result != null)
            {
                (result as FilterDTO).ChangeState();
                return;
            }

            GetChangeStateFilterByID(filterID, layer.FiltersGroup.Filters.ToExtendedReadOnly());
        }

        /// <summary>
        /// Marks the match, and while unwinding marks every ancestor that contains it, so a parent
        /// shows as changed whenever a descendant does.
        /// </summary>
        private IFilterDTO GetChangeStateFilterByID(uint filterID, IExtendedReadOnlyCollection<IFilterDTO> filtersList)
        {
            if (filtersList == null)
            {
                return null;
            }

            for (int index = 0; index < filtersList.Count; index++)
            {
                if (filtersList[index].ID == filterID)
                {
                    (filtersList[index] as FilterDTO)?.ChangeState();
                    return filtersList[index];
                }

                var childFilter = GetChangeStateFilterByID(filterID, filtersList[index].SubFilters);
                if (childFilter != null)
                {
                    (filtersList[index] as FilterDTO)?.ChangeState();
                    return childFilter;
                }
            }

            return null;
        }

        /// <summary>
        /// Marks from layerPos to the top of the list inclusive, the range that shifted after a
        /// removal.
        /// </summary>
        private void ChangeLayersStateAfterPos(IImageDocument document, int layerPos)
        {
            for (int index = layerPos; index < document.Layers.Count; index++)
            {
                ((Layer) document.Layers[index]).ChangeState();
            }
        }

        /// <summary>
        /// Marks indices from the lower position up to, but not including, the higher one. Example:
        /// oldPos 3 and newPos 1 mark indices 1 and 2.
        /// </summary>
        private void ChangeLayersStateRange(IImageDocument document, int oldPos, int newPos)
        {
            int start = oldPos;
            int end = newPos;
            if (start > end)
            {
                start = newPos;
                end = oldPos;
            }

            for (int index = start; index < end; index++)
            {
                ((Layer) document.Layers[index]).ChangeState();
            }
        }

        /// <summary>
        /// Negative positions, such as an IndexOf miss of -1, mark nothing.
        /// </summary>
        private void ChangeFiltersStateAfterPos(ILayer layer, int filterPos)
        {
            if (filterPos < 0)
            {
                return;
            }

            for (int index = filterPos; index < layer.FiltersGroup.Filters.Count; index++)
            {
                ((FilterDTO) layer.FiltersGroup.Filters[index]).ChangeState();
            }
        }

        /// <summary>
        /// Same half-open range as for layers. Example: oldPos 0 and newPos 2 mark filters 0 and 1.
        /// </summary>
        private void ChangeFiltersStateRange(ILayer layer, int oldPos, int newPos)
        {
            int start = oldPos;
            int end = newPos;
            if (start > end)
            {
                start = newPos;
                end = oldPos;
            }

            for (int index = start; index < end; index++)
            {
                ((FilterDTO) layer.FiltersGroup.Filters[index]).ChangeState();
            }
        }

        /// <summary>
        /// Returns the position just below the layer, clamped to 0. Null, index 0 and an absent
        /// layer (IndexOf -1) all give 0.
        /// </summary>
        private int GetPosPreviousLayer(IImageDocument document, Layer layer)
        {
            if (layer == null)
            {
                return 0;
            }

            var currentPos = document.Layers.IndexOf(layer);
            if (currentPos > 0)
            {
                return currentPos - 1;
            }

            return 0;
        }

        /// <summary>
        /// This forwarder and the three Raise methods after it pass their arguments on unchanged to
        /// the Enqueue and Batch routines further down.
        /// </summary>
        private void RaiseLayerPreviewOperationRequested(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            EnqueuePreviewLayerOperation(document, operation, doRender);
        }

        private void RaiseLayerOperationRequested(IImageDocument document, ProcessingOperation operation)
        {
            EnqueueLayerOperation(document, operation);
        }

        private void RaiseLayerBatchOperationRequested(IImageDocument document, IEnumerable<ProcessingOperation> operations)
        {
            BatchLayerOperationRequested(document, operations);
        }

        private void RaiseLayerLowBatchOperationRequested(IImageDocument document, IEnumerable<ProcessingOperation> operations)
        {
            BatchLayerLowOperationRequested(document, operations);
        }

        private Task<IRenderResult[]> RaiseLayerBatchOperationRequestedWaitRender(IImageDocument document, IEnumerable<ProcessingOperation> operations,
            CancellationToken cancellationToken)
        {
            return LayerOperationsWaitRenderAsync(document, operations, cancellationToken);
        }

        private void EnqueuePreview(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            RaiseLayerPreviewOperationRequested(document, operation, doRender);
        }

        /// <summary>
        /// The central switch for committed edits. Inside a batch, the operation waits in
        /// BatchUpdateQueue; otherwise it goes to all main processors with a fit-to-screen and zoom
        /// render. A null document or null processing data drops the operation without notice.
        /// </summary>
        private void Enqueue(IImageDocument document, ProcessingOperation operation)
        {
            var processingDocumentData = document?.ProcessingDocumentData;
            if (processingDocumentData != null)
            {
                if (processingDocumentData.CountBatchUpdateMode > 0)
                {
                    processingDocumentData.BatchUpdateQueue.Enqueue(operation);
                }
                else
                {
                    RaiseLayerOperationRequested(document, operation);
                }
            }
        }

        /// <summary>
        /// Same batching rule, but outside a batch the operation is sent to the main processors
        /// without any render request.
        /// </summary>
        private void EnqueueWithoutRender(IImageDocument document, ProcessingOperation operation)
        {
            var processingDocumentData = document?.ProcessingDocumentData;
            if (processingDocumentData != null)
            {
                if (processingDocumentData.CountBatchUpdateMode > 0)
                {
                    processingDocumentData.BatchUpdateQueue.Enqueue(operation);
                }
                else
                {
                    EnqueueLayerOperation(document, operation, false);
                }
            }
        }

        /// <summary>
        /// Preview path: never batched, it goes to the low-resolution processor only, then
        /// optionally requests a low render logged with the operation's trace message.
        /// </summary>
        private void EnqueuePreviewLayerOperation(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            document.ProcessingManager.EnqueueOperationLow(operation);
            if (doRender)
            {
                var renderSettingForLow = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForLow(document.ImageStorage.ImageState);
                renderSettingForLow.RenderLogger.AppendMessage(operation.GetTraceMessage());
                document.ProcessingManager.AddRenderOperationLowAsync(renderSettingForLow);
            }
        }

        /// <summary>
        /// Only queues on the main processor and returns the waitable's task. doRender is not read,
        /// and no render is requested.
        /// </summary>
        private Task<T> EnqueueOperationForMainWithoutRenderAsync<T>(IImageDocument document, ProcessingOperationWaitable<T> operation, bool doRender = true)
        {
            return document.ProcessingManager.EnqueueOperationMainAsync(operation);
        }

        private void EnqueueOperationForMainWithoutRender(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            document.ProcessingManager.EnqueueOperationMain(operation);
        }

        /// <summary>
        /// Queues on the clone-and-stamp processor and returns the waitable's task, bypassing
        /// batching.
        /// </summary>
        private Task<T> EnqueueOperationCloneAndStampAsync<T>(IImageDocument document, ProcessingOperationWaitable<T> operation)
        {
            return document.ProcessingManager.EnqueueOperationCloneAndStampAsync(operation);
        }

        private void EnqueueOperationCloneAndStamp(IImageDocument document, ProcessingOperation operation)
        {
            document.ProcessingManager.EnqueueOperationCloneAndStamp(operation);
        }

        private void EnqueueOperationForErase(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            document.ProcessingManager.EnqueueOperationErase(operation);
        }

        /// <summary>
        /// Runs inside the zoom queue with the zoom processor. The fit-to-screen, main and low
        /// processors each receive their own CopyMiplImageProcessor result, awaited one after
        /// another. Then a fit-to-screen render is requested and its result returned.
        /// </summary>
        private async Task<IRenderResult> CopyProcessorAndRenderAsync(IImageDocument document, IProcessingExtended processingZoom)
        {
            var fitToScreenOperation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            await document.ProcessingManager.EnqueueOperationFitToScreenAsync(fitToScreenOperation);

            var mainOperation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            await document.ProcessingManager.EnqueueOperationMainAsync(mainOperation);

            var lowOperation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            await document.ProcessingManager.EnqueueOperationLowAsync(lowOperation);
            var renderSetting = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForFitToScreen(document.ImageStorage.ImageState,
                ProcessingRenderEnum.Zoom, document.ImageStorage.ImageState.GetImageSize(), true);

            return await document.ProcessingManager.AddRenderOperationFitToScreenAsync(renderSetting);
        }

        /// <summary>
        /// The zoom task is not awaited. With doRender, a render setting is built every time, but
        /// the zoom render is requested only when zoom processing is possible.
        /// </summary>
        private void EnqueueOperationOnlyForZoom(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            document.ProcessingManager.EnqueueOperationZoomAsync(operation);
            if (!doRender)
            {
                return;
            }

            var setting = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForZoom(document.ImageStorage.ImageState, true);
            if (document.ProcessingDocumentData.LayersSettingsHelper.IsCanProcessingZoom(document.ImageStorage.ImageState))
            {
                document.ProcessingManager.AddRenderOperationZoomAsync(setting, false);
            }
        }

        /// <summary>
        /// Sends the operation to every main processor. With doRender, fit-to-screen and zoom
        /// renders are requested, tagged with the operation's trace message.
        /// </summary>
        private void EnqueueLayerOperation(IImageDocument document, ProcessingOperation operation, bool doRender = true)
        {
            document.ProcessingManager.EnqueueOperationAllMain(operation);
            if (!doRender)
            {
                return;
            }

            var processingRenderEnum = ProcessingRenderEnum.Zoom;
            AddRenderFitToScreenZoom(document, processingRenderEnum, operation.GetTraceMessage());
        }

        /// <summary>
        /// Materializes the sequence once, so the same operations are both queued and joined into
        /// the render log message.
        /// </summary>
        public void BatchLayerOperationRequested(IImageDocument document, IEnumerable<ProcessingOperation> operations)
        {
            var listOperations = operations as ProcessingOperation[] ?? operations.ToArray();
            document?.ProcessingManager.EnqueueOperationsAllMain(listOperations);

            var message = string.Join(", ", listOperations.Select(x => x.GetTraceMessage()));
            var processingRenderEnum = ProcessingRenderEnum.Zoom;
            AddRenderFitToScreenZoom(document, processingRenderEnum, message);
        }

        /// <summary>
        /// Queues the batch on the low-resolution processor and requests one low render for all of
        /// it.
        /// </summary>
        public void BatchLayerLowOperationRequested(IImageDocument document, IEnumerable<ProcessingOperation> operations)
        {
            document.ProcessingManager.EnqueueOperationsLow(operations);
            var setting = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForLow(document.ImageStorage.ImageState);
            document.ProcessingManager.AddRenderOperationLowAsync(setting);
        }

        /// <summary>
        /// Renders with FitToScreenAndZoomWithAutoWhiteBalance and settings built with false as the
        /// last flag, and returns a task for the fit-to-screen render and the zoom render when it
        /// is possible.
        /// </summary>
        public Task<IRenderResult[]> LayerOperationsWaitRenderAsync(IImageDocument document, IEnumerable<ProcessingOperation> operations,
            CancellationToken cancellationToken)
        {
            document.ProcessingManager.EnqueueOperationsAllMain(operations);
            var fitToScreenSetting = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForFitToScreen(document.ImageStorage.ImageState,
                ProcessingRenderEnum.FitToScreenAndZoomWithAutoWhiteBalance, document.ImageStorage.ImageState.GetImageSize(), false);
            var zoomSetting = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForZoom(document.ImageStorage.ImageState, false);

            return AddRenderLayerOperationWait(document, fitToScreenSetting, zoomSetting, cancellationToken);
        }

        /// <summary>
        /// Both settings log the same message. The task from AddRenderLayerOperation is discarded,
        /// so callers continue without waiting for the render.
        /// </summary>
        protected void AddRenderFitToScreenZoom(IImageDocument document, ProcessingRenderEnum renderEnum, string message)
        {
            var renderSettingFitToSreen =
                document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForFitToScreen(document.ImageStorage.ImageState, renderEnum,
                    document.ImageStorage.ImageState.GetImageSize(), true);
            var setting = document.ProcessingDocumentData.LayersSettingsHelper.CreateRenderSettingForZoom(document.ImageStorage.ImageState, true);
            setting.RenderLogger.AppendMessage(message);
            renderSettingFitToSreen.RenderLogger.AppendMessage(message);
            AddRenderLayerOperation(document, renderSettingFitToSreen, setting);
        }

        /// <summary>
        /// Requests the fit-to-screen render and, when zoom processing is possible, the zoom render
        /// too. The returned task is then the zoom one, otherwise the fit-to-screen one.
        /// </summary>
        private Task<IRenderResult> AddRenderLayerOperation(IImageDocument document, RenderSetting fitToScreenSetting, RenderSetting zoomSetting)
        {
            var task = document.ProcessingManager.AddRenderOperationFitToScreenAsync(fitToScreenSetting);
            if (document.ProcessingDocumentData.LayersSettingsHelper.IsCanProcessingZoom(document.ImageStorage.ImageState))
            {
                task = document.ProcessingManager.AddRenderOperationZoomAsync(zoomSetting, false);
            }

            return task;
        }

        /// <summary>
        /// Collects one or two render tasks and completes when all of them finish. The zoom render
        /// is requested with true here, where AddRenderLayerOperation passes false.
        /// </summary>
        private Task<IRenderResult[]> AddRenderLayerOperationWait(IImageDocument document, RenderSetting fitToScreenSetting, RenderSetting zoomSetting,
            CancellationToken cancellationToken)
        {
            var task = new List<Task<IRenderResult>> {document.ProcessingManager.AddRenderOperationFitToScreenAsync(fitToScreenSetting)};
            if (document.ProcessingDocumentData.LayersSettingsHelper.IsCanProcessingZoom(document.ImageStorage.ImageState))
            {
                task.Add(document.ProcessingManager.AddRenderOperationZoomAsync(zoomSetting, true));
            }

            return Task.WhenAll(task.ToArray());
        }

        /// <summary>
        /// This display-overlay setter and the two after it use the committed path, so they batch
        /// inside BeginUpdate and otherwise trigger a main render.
        /// </summary>
        public void SetShowColdPixelsBase(IImageDocument document, bool show)
        {
            Enqueue(document, new SetShowColdPixelsOperation(show));
        }

        public void SetShowHotPixelsBase(IImageDocument document, bool show)
        {
            Enqueue(document, new SetShowHotPixelsOperation(show));
        }

        public void SetOverlayPixelsTypeBase(IImageDocument document, OverlayPixelsTypeEnum pixelsType)
        {
            Enqueue(document, new SetOverlayPixelsTypeOperation(pixelsType));
        }

        private bool IsSharpeningFilter(IImageDocument document, uint filterID)
        {
            var filter = GetFilterByID(document, document.CurrentLayer.ID, filterID);
            if (filter == null)
            {
                return false;
            }

            return filter.FilterType == FilterType.SharpSimple;
        }

        /// <summary>
        /// Walks every layer's filter tree. On raw layers, develop sub-layers and white-balance
        /// filters take temperature and tint defaults from the original image, and develop
        /// sub-layers also get the default DCP profile. Each touched filter is collected for the
        /// caller. Finally the processors receive the map of layer IDs to image sources, without a
        /// render.
        /// </summary>
        protected IList<IFilterDTO> ResetFiltersOnImageLoadStateChanged(IImageDocument document, ImageInfo imageInfo, CancellationToken cancellationToken)
        {
            var list = new List<IFilterDTO>();
            var data = document.Original.GetTemperatureTintForImage();
            var diction = new Dictionary<uint, IMiplImage>();
            for (int index = 0; index < document.Layers.Count; index++)
            {
                var layer = document.Layers[index];
                // Dictionary.Add throws ArgumentException if two layers share an ID.
                diction.Add(layer.ID, layer.ImageSource);
                for (int index2 = 0; index2 < layer.FiltersGroup.Filters.Count; index2++)
                {
                    var filter = layer.FiltersGroup.Filters[index2];
                    SetEffectContext(document, layer, filter, data, x => list.Add(x), imageInfo, cancellationToken);
                }
            }

            EnqueueWithoutRender(document, new SetEffectContextOperation(diction));

            return list;
        }

        /// <summary>
        /// Children are handled before the filter itself. For a develop sub-layer, the parent
        /// filter is reported instead of the sub-layer itself; white-balance filters report
        /// themselves.
        /// </summary>
        private void SetEffectContext(IImageDocument document, ILayer layer, IFilterDTO filter, TemperatureTintData data, Action<IFilterDTO> update, ImageInfo imageInfo,
            CancellationToken cancellationToken, IFilterDTO parent = null)
        {
            if (filter.SubFilters != null)
            {
                for (int index = 0; index < filter.SubFilters.Count; index++)
                {
                    SetEffectContext(document, layer, filter.SubFilters[index], data, update, imageInfo, cancellationToken, filter);
                }
            }

            if (filter.FilterType == FilterType.SubLayerForDevelop)
            {
                if (layer.IsRaw)
                {
                    ResetTemperateureTintForFilter(document, layer, filter, data);
                }

                var dcpEffect = GetDcpEffect(filter, layer.IsRaw);
                SetDefaultDcp(document, dcpEffect, cancellationToken, imageInfo);
                update(parent);
            }

            if (filter.FilterType == FilterType.WhiteBalanceLayer)
            {
                if (layer.IsRaw)
                {
                    ResetTemperateureTintForFilter(document, layer, filter, data);
                }

                update(filter);
            }
        }


        /// <summary>
        /// The defaults always follow the new image data. An effect whose IsEffectChanged was true
        /// gets its previous value restored and re-sent. An effect that was not changed receives
        /// the new default as its value in the model only, with no operation queued. The filter
        /// needs both a Temperature and a Tint effect.
        /// </summary>
        private void ResetTemperateureTintForFilter(IImageDocument document, ILayer layer, IFilterDTO filter, TemperatureTintData data)
        {
            // don't change temperature to default raw if it has edit history!!
            var effect = GetEffectByName(filter.Effects, "Temperature");
            var currentValue = effect.Value;
            var hasBeenChanged = effect.IsEffectChanged();
            ResetRawDevelopEffectUIValue(effect, data.Temperature);
            if (hasBeenChanged)
            {
                effect.Value = currentValue;
                InternalSetEffectParameter(document, effect, effect.Value, false);
            }

            // don't change tint to default raw if it has edit history!!
            effect = GetEffectByName(filter.Effects, "Tint");
            currentValue = effect.Value;
            hasBeenChanged = effect.IsEffectChanged();
            ResetRawDevelopEffectUIValue(effect, data.Tint);
            if (hasBeenChanged)
            {
                effect.Value = currentValue;
                InternalSetEffectParameter(document, effect, effect.Value, false);
            }
        }

        /// <summary>
        /// Update raw_develop default and value. value -> default.
        /// </summary>
        private void ResetRawDevelopEffectUIValue(EffectDTO effect, float value)
        {
            // The raw value is converted to model units by the effect's own converter before it
            // becomes the default.
            effect.Default = effect.ConverterToModel(value, effect);
            effect.Value = effect.Default;
        }

        /// <summary>
        /// Matches ParamName, not EffectName, and returns the first such effect, or null when none
        /// matches.
        /// </summary>
        private EffectDTO GetEffectByName(IList<IEffectDTO> effects, string effectName)
        {
            for (int index = 0; index < effects.Count; index++)
            {
                var effect = effects[index];
                if (effect.ParamName == effectName)
                {
                    return (EffectDTO) effect;
                }
            }

            return null;
        }

        /// <summary>
        /// Calls CleanBatchUpdateQueue, the same step EndUpdate runs after flushing, before
        /// throwing OperationCanceledException.
        /// </summary>
        protected void CancelUpdateIfRequested(IImageDocument document)
        {
            if (document.CancellationToken.IsCancellationRequested)
            {
                document.ProcessingDocumentData.CleanBatchUpdateQueue();
                document.CancellationToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Bypasses batching and requests no render; every main processor receives the clear-cache
        /// operation.
        /// </summary>
        public void ClearMiplCacheBase(IImageDocument document)
        {
            document.ProcessingManager.EnqueueOperationAllMain(new ClearCacheOperation());
        }

        /// <summary>
        /// Idempotent. It only sets the flag that CheckEffectDefault reads and releases nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
        }
    }
}
