/*
 * Derived classes call these helpers in turn to queue, on one Processing, the operations for one
 * layer. Each AddFilter call takes new IDs from the model's own number generator and recurses into
 * sub-filters, so that they hang under their parent filter. The develop filter is added as the
 * layer's first child and the other filters after it. ResetEvent hands out a wrapper around the
 * shared ManualResetEventSlim, whose Wait consumes the signal so that each batch item waits for
 * its own export.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Models.BatchProcessing.Base
{
    /// <summary>
    /// Queues on a batch processing the operations that put a look on an image layer: layer
    /// properties, the develop filter, the look's filters and amount, sharpening and the render.
    /// </summary>
    public abstract class BatchProcessingBaseModel
    {
        /// <summary>
        /// Sharpening filter added for the export, as in the editor's export.
        /// </summary>
        private const string SharpeningFilterName = "MicroSharpnessAdjustmentLayer";
        /// <summary>
        /// Parameter of the sharpening filter whose value is set from the sharpen type.
        /// </summary>
        private const string SharpenAmountName = "Amount";

        /// <summary>
        /// Each model has its own generator; every filter and effect added through AddFilter takes
        /// the next ID from it.
        /// </summary>
        protected readonly INumberGeneratorService _numberGenerator = new NumberGeneratorService();

        /// <summary>
        /// Set when the queued export has finished.
        /// </summary>
        protected readonly ManualResetEventSlim _manualReset = new ManualResetEventSlim(false);

        private readonly IFiltersInfo _filtersInfo;

        protected BatchProcessingBaseModel(IFiltersInfo filtersInfo, IEffectParameterFactory effectParameterFactory)
        {
            _filtersInfo = filtersInfo;
        }

        /// <summary>
        /// Waits for the export to finish; each wait takes up one finish, so the next item waits again.
        /// </summary>
        public ExportFinishedEvent ResetEvent => new ExportFinishedEvent(_manualReset);

        protected void SetLayerProperties(Processing.Processing processing, uint layerIndex)
        {
            // Full opacity and a filter amount of 1; SetPresetAmount can later queue another
            // amount for the look.
            processing.EnqueueOperation(new SetLayerOpacityOperation(layerIndex, 1));
            processing.EnqueueOperation(new SetFiltersAmountOperation(layerIndex, 1));
        }

        /// <summary>
        /// The look's develop filter, or the default one when the look has none (or there is no look),
        /// goes first on the layer.
        /// </summary>
        protected void AddDevelopLayer(Processing.Processing processing, IMiplImage image, IFiltersGroupDTO preset, uint layerIndex)
        {
            var developFilter = preset?.FindFilter(FilterType.DevelopSettings);
            if (developFilter != null)
            {
                AddFilter(processing, image, developFilter.FilterType, developFilter.Effects, developFilter.SubFilters, layerIndex, true);
                return;
            }

            // The default effects are those of the image layer type, not of adjustments.
            var filterInfo = _filtersInfo.GetAdjustmentLayerInfo(FilterType.DevelopSettings);
            if (filterInfo != null)
            {
                AddFilter(processing, image, FilterType.DevelopSettings, filterInfo.GetEffects(LayerTypeEnum.Image, false), null, layerIndex, true);
            }
        }

        protected void AddPresetToPrecessing(Processing.Processing processing, IFiltersGroupDTO preset, IMiplImage image, uint layerIndex)
        {
            // The develop filter is skipped because AddDevelopLayer queues it; unlike there,
            // preset must not be null here.
            foreach (var filter in preset.Filters.Where(x => x.FilterType != FilterType.DevelopSettings))
            {
                AddFilter(processing, image, filter.FilterType, filter.Effects, filter.SubFilters, layerIndex, false);
            }
        }

        protected void SetPresetAmount(Processing.Processing processing, double amount, uint layerIndex)
        {
            processing.EnqueueOperation(new SetFiltersAmountOperation(layerIndex, amount));
        }

        /// <summary>
        /// No sharpening for SharpenTypes.None; otherwise the amount grows with the type up to 100
        /// for High.
        /// </summary>
        protected void AddSharpenFilter(Processing.Processing processing, IMiplImage image, SharpenTypes sharpenType, bool isRaw, uint layerIndex)
        {
            var filterInfo = _filtersInfo.GetAdjustmentLayerInfoByFilterName(SharpeningFilterName);
            if (sharpenType == SharpenTypes.None || filterInfo == null)
            {
                return;
            }

            // The amount scales linearly with the enum value: a type whose value is half that of
            // High gives 50, and High gives 100.
            var amount = (double)sharpenType / (double)SharpenTypes.High * 100;
            // Effects are cloned, so setting the amount does not change the registered filter
            // info.
            var effects = filterInfo.GetEffects(LayerTypeEnum.Adjustments, isRaw).Select(x => (IEffectDTO)x.Clone()).ToList();
            foreach (var effect in effects.OfType<EffectDTO>().Where(x => x.ParamName == SharpenAmountName))
            {
                effect.Value = amount;
            }

            AddFilter(processing, image, filterInfo.Identifier.ToFilterType(), effects, null, layerIndex, false);
        }

        protected void AddRenderOperation(Processing.Processing processing, Size originalSize, Size requestedSize)
        {
            // No flip or rotation; the render setting is made for a preview from the original and
            // requested sizes.
            var renderSetting = new BatchSettingsHelper().CreateRenderSettingForPreview(new FlipRotateInfo(), originalSize, requestedSize);
            processing.EnqueueOperation(new RenderOperation(new OperationIdGenerator(), renderSetting));
        }

        private void AddFilter(Processing.Processing processing, IMiplImage image, FilterType filterType, IEnumerable<IEffectDTO> effects,
            IEnumerable<IFilterDTO> subFilters, uint parentID, bool isFirstChild)
        {
            // The ID is taken before the operation is queued, so the effects and sub-filters below
            // can name this filter as their parent.
            var filterID = _numberGenerator.GetNextID();
            processing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, isFirstChild));

            // One AddEffectOperation per effect name, each with a fresh effect ID; a null list
            // adds no effects.
            foreach (var group in (effects ?? Enumerable.Empty<IEffectDTO>()).OfType<EffectDTO>().GroupBy(x => x.EffectName))
            {
                processing.EnqueueOperation(new AddEffectOperation(image, filterID, _numberGenerator.GetNextID(), group.Key, group));
            }

            foreach (var subFilter in subFilters ?? Enumerable.Empty<IFilterDTO>())
            {
                // Sub-filters are never first children, and their parent is this filter's ID.
                AddFilter(processing, image, subFilter.FilterType, subFilter.Effects, subFilter.SubFilters, filterID, false);
            }
        }

        /// <summary>
        /// A readonly struct holding only the event reference, so every copy returned by ResetEvent
        /// acts on the same event.
        /// </summary>
        public readonly struct ExportFinishedEvent
        {
            private readonly ManualResetEventSlim _event;

            public ExportFinishedEvent(ManualResetEventSlim resetEvent)
            {
                _event = resetEvent;
            }

            public void Wait()
            {
                _event.Wait();
                _event.Reset();
            }

            public void Reset()
            {
                // Clears a pending signal without waiting for it.
                _event.Reset();
            }
        }
    }
}
