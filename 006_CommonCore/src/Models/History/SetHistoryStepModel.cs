/*
 * Replays a saved history state onto a document's layers and filters. The root dictionary node is
 * either loaded from a path through the history state loader or passed in, and is deserialized
 * into a parsed document state. The saved layers are then walked in order, and each is matched to
 * a document layer by state or history ID, or added. For each layer whose state differs, its
 * position, filters, values and mask are brought in line, and filters are synced the same way one
 * level down, including sub-filters and effects. IDs whose masks changed are collected, and Result
 * gathers them with the orientation, crop and active layer for the caller.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.History;
using Common.Core.DTO;
using Common.Core.Exceptions;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Models.HistoryStep;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Common.Core.Models.History
{
    public class SetHistoryStepModel
    {
        #region Variables

        /// <summary>
        /// Used both by the parser helpers and directly, for moving filters and setting filter
        /// masks.
        /// </summary>
        private readonly ICommonLayersManager _layersManager;

        /// <summary>
        /// Rebuilt in ParseState with the canvas size of the state being loaded.
        /// </summary>
        private LayerParserModel _layerParserModel;

        private FiltersGroupParserModel _filtersGroupParserModel;

        /// <summary>
        /// Collects the IDs of layers and filters whose mask was replaced. These are handed out
        /// through Result once parsing finishes.
        /// </summary>
        private List<uint> _updateMaskPreviewLayoutList;

        private ParsedDocumentState _parsedDocumentState;

        private readonly IHistoryStateLoader _historyStateLoader;

        /// <summary>
        /// Init sets this to an empty result, and SetResult replaces it only when parsing reaches
        /// the end. A load that returns early leaves the empty one.
        /// </summary>
        public SetHistoryStepResult Result { get; private set; }
        #endregion

        public SetHistoryStepModel(ICommonLayersManager layersManager, IHistoryStateLoader historyStateLoader)
        {
            _historyStateLoader = historyStateLoader.OrThrowIfNull(nameof(historyStateLoader));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
        }

        /// <summary>
        /// isSync is only passed through to the loader.
        /// </summary>
        public DocumentErrorsEnum SetStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, string pathToStep,
                                            CancellationToken cancellationToken, bool isSync = false) 
                                            where T : IImageDocument
        {
            Init(document);
            var rootNode = this._historyStateLoader.Load(pathToStep, isSync);
            // The cast to object compares the reference directly, so any equality operator defined
            // for the node type is bypassed. A null node means no state could be loaded.
            if ((object)rootNode == null)
            {
                return DocumentErrorsEnum.NoHistoryStateFile;
            }
            return this.ParseState(document, deserializeSpecific, rootNode, cancellationToken);
        }

        public DocumentErrorsEnum SetStep<T>(T document, IDeserializeSpecific<T> deserializeSpecific, DictionaryNode rootNode,
                                            CancellationToken cancellationToken)
            where T : IImageDocument
        {
            Init(document);
            return this.ParseState(document, deserializeSpecific, rootNode, cancellationToken);
        }


        private void Init<T>(T document) where T : IImageDocument
        {
            this._filtersGroupParserModel = new FiltersGroupParserModel(this._layersManager);
            this._updateMaskPreviewLayoutList = new List<uint>();
            this.Result = new SetHistoryStepResult() { UpdateMaskPreviewLayoutList = new List<uint>() };
        }


        private DocumentErrorsEnum ParseState<T>(T document, IDeserializeSpecific<T> deserializeSpecific, DictionaryNode rootNode,
                                                 CancellationToken cancellationToken)
                                                 where T : IImageDocument
        {
            this._parsedDocumentState = HistoryLayersParser.Deserialize(rootNode);
            // The canvas size saved with the state is used unless it is empty, in which case
            // deserializeSpecific supplies it.
            this._layerParserModel = new LayerParserModel(this._layersManager,
                                                          this._parsedDocumentState.PreferredStateCanvasSize.IsEmpty
                                                              ? deserializeSpecific.GetCanvasSize()
                                                              : this._parsedDocumentState.PreferredStateCanvasSize);
            // Gets the full saved layer list before the layers are matched one by one below.
            this._layerParserModel.DeleteWasteLayers(document, this._parsedDocumentState.Layers);
            // Unlike the silent breaks inside the layer loop, these checks throw.
            // SetHistoryStepDocumentModel catches the throw to leave its loading state.
            cancellationToken.ThrowIfCancellationRequested();
            CheckLayersState(document, deserializeSpecific, this._parsedDocumentState.Layers, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            this.SetResult(document, this._parsedDocumentState.CropAdjustment, this._parsedDocumentState.ImageOrientation);
            return DocumentErrorsEnum.NoErrors;
        }

        private void SetResult<T>(T document, ICropAdjustment? cropAdjustment, ImageOrientationEnum imageOrientation) where T : IImageDocument
        {
            // The active layer is resolved from its saved position only after all layers are in
            // place.
            var currentLayerPos = this._parsedDocumentState.CurrentLayerPos;
            this.Result = new SetHistoryStepResult()
            {
                CropAdjustment = cropAdjustment,
                ImageOrientation = imageOrientation,
                UpdateMaskPreviewLayoutList = _updateMaskPreviewLayoutList,
                CurrentLayer = this._layerParserModel.GetActiveLayer(document, currentLayerPos),
                CurrentLayerPos = currentLayerPos,
                PreferredCanvasSize = this._parsedDocumentState.PreferredStateCanvasSize,
                PreferredCropImageSize = this._parsedDocumentState.PreferredCropImageSize
            };
        }

        /// <summary>
        /// currentLayerPos is how many leading document layers may be reused by index when nothing
        /// matches: 1 normally, 2 when the first document layer is hidden. Example: with a hidden
        /// first layer, unmatched saved layers 0 and 1 take document layers 0 and 1, while an
        /// unmatched layer 2 is added.
        /// </summary>
        private void CheckLayersState<T>(T document, IDeserializeSpecific<T> deserializeSpecific, List<HistoryLayerInfo> historyLayers,
                                        CancellationToken cancellationToken)
                                        where T : IImageDocument
        {
            // ID of the last layer handled, passed to AddLayer and CheckLayerState. It stays
            // default for the first layer.
            uint previousLayerID = default;
            var currentLayerPos = 1;
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            if (document.Layers.Any() && document.Layers.First().IsHidden)
            {
                currentLayerPos = 2;
            }
            for (var layerHistoryPos = 0; layerHistoryPos < historyLayers.Count; layerHistoryPos++)
            {
                try
                {
                    // Cancellation ends the loop without an error, and layers already processed
                    // keep their new state.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    var historyLayer = historyLayers[layerHistoryPos];
                    // A layer matches when either its state or its history ID equals the saved
                    // one. The first such layer is taken.
                    var currentLayer = document.Layers.FirstOrDefault(l => l.State == historyLayer.State || l.HistoryId == historyLayer.ID);
                    if (currentLayer == null)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            break;
                        }
                        if (layerHistoryPos < currentLayerPos)
                        {
                            currentLayer = document.Layers.ElementAt(layerHistoryPos);
                        }
                        else
                        {
                            // The added layer is looked up again by history ID. If it cannot be
                            // found, the ArgumentException thrown here is not caught by the
                            // LoadImageException handler below.
                            this._layerParserModel.AddLayer(document, deserializeSpecific, historyLayer, previousLayerID, cancellationToken);
                            currentLayer = document.Layers.FirstOrDefault(y => y.HistoryId == historyLayer.ID);
                            if (currentLayer == null)
                            {
                                throw new ArgumentException(nameof(currentLayer));
                            }
                        }
                    }
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    this.CheckLayerState(document, deserializeSpecific, historyLayer,
                        currentLayer, previousLayerID, layerHistoryPos, cancellationToken);
                    previousLayerID = currentLayer.ID;
                }
                catch (LoadImageException ex)
                {
                    // A layer whose image fails to load is logged and skipped. previousLayerID
                    // then still refers to the layer before it.
                    Log.Warning(ex);
                }
            }
        }

        /// <summary>
        /// An equal state means the layer is already as saved, so nothing is checked. Otherwise
        /// position, filters, values and mask are applied in that order, with a cancellation check
        /// between steps that returns and leaves the remaining steps unapplied.
        /// </summary>
        private void CheckLayerState<T>(T document, IDeserializeSpecific<T> deserializeSpecific, HistoryLayerInfo historyLayer,
                                        ILayer currentLayer, uint previousLayerID, int layerHistoryPos, CancellationToken cancellationToken)
                                        where T : IImageDocument
        {
            if (currentLayer.State.Equals(historyLayer.State))
            {
                return;
            }
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            this._layerParserModel.CheckLayerPos(document, currentLayer, layerHistoryPos);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            // A new filters-group deserializer is built for each changed layer from the document's
            // cache manager and number generator.
            var deserializeFiltersGroup = new DeserializeFiltersGroup(document.CacheManager, document.NumberGeneratorService);
            var historyFiltersGroup = deserializeFiltersGroup.ParseFiltersGroup(historyLayer.Node, currentLayer, deserializeSpecific);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            this.CheckFiltersGroupState(document, currentLayer.ID, historyFiltersGroup, currentLayer.FiltersGroup, cancellationToken);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            // The last argument is true only for the first saved layer.
            this._layerParserModel.SetLayerValues(document, historyLayer.Node, (Layer)currentLayer, layerHistoryPos == 0);
            // Layers whose mask was replaced are recorded for the preview update.
            if (this._layerParserModel.SetLayerMask(document, historyLayer, currentLayer, cancellationToken))
            {
                this._updateMaskPreviewLayoutList.Add(currentLayer.ID);
            }
        }

        private void CheckFiltersGroupState<T>(T document, uint layerID, IFiltersGroupDTO historyFiltersGroup,
                                              IFiltersGroupDTO currentFiltersGroup, CancellationToken cancellationToken)
                                              where T : IImageDocument
        {
            this.CheckFiltersListState(document, layerID,
                historyFiltersGroup.Filters.ToList(), currentFiltersGroup.Filters.ToList(), cancellationToken);
            CheckFiltersGroupValues(historyFiltersGroup, currentFiltersGroup);
        }

        /// <summary>
        /// Waste filters are deleted even when the saved list is null. Each saved filter is then
        /// found at its position or added, and is checked with its index so it can be moved.
        /// </summary>
        private void CheckFiltersListState<T>(T document, uint layerID, List<IFilterDTO> historyFilters, List<IFilterDTO> currentFilters,
                                              CancellationToken cancellationToken) where T : IImageDocument
        {
            if (historyFilters == null && currentFilters == null)
            {
                return;
            }
            this._filtersGroupParserModel.DeleteWasteFilters(document, layerID, historyFilters, currentFilters, cancellationToken);
            if (historyFilters == null)
            {
                return;
            }
            for (var currentFilterPos = 0; currentFilterPos < historyFilters.Count; currentFilterPos++)
            {
                var currentFilter = this._filtersGroupParserModel.FindFilter(historyFilters[currentFilterPos], currentFilterPos, currentFilters);
                if (currentFilter == null)
                {
                    currentFilter = this._filtersGroupParserModel.AddFilter(document, layerID, historyFilters[currentFilterPos]);
                }
                this.CheckFilterState(document, layerID, historyFilters[currentFilterPos],
                                      currentFilter, false, cancellationToken, currentFilterPos);
            }
        }

        private void CheckFiltersGroupValues(IFiltersGroupDTO historyFiltersGroup, IFiltersGroupDTO currentFiltersGroup)
        {
            // The group's UUID is copied from the saved group only when it differs.
            if (historyFiltersGroup.Uuid != currentFiltersGroup.Uuid)
            {
                this._filtersGroupParserModel.SetFiltersGroupUuid(currentFiltersGroup, historyFiltersGroup.Uuid);
            }
        }

        /// <summary>
        /// Example: a filter at index 3 that belongs at index 1 is moved using the ID of the filter
        /// currently at index 1. When it already sits at the target index, nothing moves. That ID
        /// is read before any move.
        /// </summary>
        private void CheckFilterPos<T>(T document, uint layerID, IFilterDTO currentFilter, int filterHistoryPos) where T : IImageDocument
        {
            var layerFilters = document.Layers.FirstOrDefault(y => y.ID == layerID).FiltersGroup.Filters;
            var currentPos = layerFilters.IndexOf(currentFilter);
            var previousFilterID = layerFilters[filterHistoryPos].ID;
            if (currentPos != filterHistoryPos)
            {
                this._layersManager.MoveFilter(document, layerID, currentFilter.ID, previousFilterID);
            }
        }


        /// <summary>
        /// Filters whose state already equals the saved one are skipped, together with their
        /// sub-filters. Top-level filters get a position and can be moved; sub-filters are called
        /// without one and keep their order.
        /// </summary>
        private void CheckFilterState<T>(T document, uint layerID, IFilterDTO historyFilter, IFilterDTO currentFilter, bool isSubFilter,
                                         CancellationToken cancellationToken, int? filterHistoryPos = null) where T : IImageDocument
        {
            if (currentFilter.State.Equals(historyFilter.State))
            {
                return;
            }
            if (filterHistoryPos != null)
            {
                this.CheckFilterPos(document, layerID, currentFilter, filterHistoryPos.Value);
            }
            this.CheckSubFilters(document, layerID, historyFilter.SubFilters, currentFilter.SubFilters, cancellationToken);
            // Each saved effect is paired with the current effect that has the same parameter and
            // effect name, or with null when there is none.
            historyFilter.Effects.ToList().ForEach(x =>
            {
                this._filtersGroupParserModel.CheckEffectState(document, layerID, historyFilter.ID, x,
                                                               currentFilter.Effects
                                                                   .FirstOrDefault(y => y.ParamName == x.ParamName
                                                                                     && y.EffectName == x.EffectName),
                                                               cancellationToken);
            });
            this.CheckFilterMask(document, historyFilter, currentFilter, cancellationToken);
            // After the values are copied, the saved state is stamped on the filter, so a later
            // step with the same state skips it.
            this._filtersGroupParserModel.CheckFilterValues(document, layerID, historyFilter, currentFilter);
            (currentFilter as FilterDTO).SetStateFromHistory(historyFilter.State);
        }

        /// <summary>
        /// Sub-filters are paired by index over the current list's count. Nothing happens when
        /// either list is null.
        /// </summary>
        private void CheckSubFilters<T>(T document, uint layerID, IExtendedReadOnlyCollection<IFilterDTO> historyFilters,
                                       IExtendedReadOnlyCollection<IFilterDTO> currentFilters, CancellationToken cancellationToken) 
                                       where T : IImageDocument
        {
            if (currentFilters == null || historyFilters == null)
            {
                return;
            }
            for (var subFilterPos = 0; subFilterPos < currentFilters.Count; subFilterPos++)
            {
                this.CheckFilterState(document, layerID, historyFilters[subFilterPos], currentFilters[subFilterPos], true, cancellationToken);
            }
        }

        private void CheckFilterMask<T>(T document, IMaskInfo historyFilter, ILayout currentFilter, CancellationToken cancellationToken) 
                                       where T : IImageDocument
        {
            // IDs of filters whose mask was set from the saved one go into the same preview update
            // list as the layers.
            if (this._layersManager.SetMaskFromSource(document, historyFilter, currentFilter, cancellationToken))
            {
                this._updateMaskPreviewLayoutList.Add(currentFilter.ID);
            }
        }
    }
}
