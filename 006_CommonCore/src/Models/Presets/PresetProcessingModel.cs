/*
 * Builds a preset preview for an image document by queuing operations on the document's processing
 * manager. GetPreviewImage makes the document's current layer current again, syncs its transform
 * and queues a mask removal, then sets layer opacity and filters amount to 1. It then prunes the
 * preset's filter tree and hands it to the layers manager, and finally queues a pause operation
 * that renders the current image into a BitmapSource. All methods return results from the injected
 * factory, and cancellation is checked between steps. The develop-filter helpers build a
 * filter-layer tree directly through queued effect and parameter operations.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Unity;
using Common.Native.Models;
using Common.Core.Processing;
using Common.Core.Operations.Layers;
using Common.Core.Helpers;
using Common.Core.DataModels;
using Common.Core.Extensions;
using Common.Core.DataModels.Parameters;
using Common.Core.Operations.Mask;
using Common.Core.Operations;
using Common.Core.DTO;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Common.Collections.Interfaces;

namespace Common.Core.Models.Presets
{
    /// <summary>
    /// Methods are protected virtual so a subclass can wrap single steps, as the logging subclass
    /// does for GetBitmapSource.
    /// </summary>
    public class PresetProcessingModel : IPresetProcessingModel
    {
        #region Fields

        private readonly IFiltersInfo _filtersInfo;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Creates the result wrappers every step returns; payloads gathered during filter pruning
        /// are merged into these results.
        /// </summary>
        protected IResultFactory Factory { get; }

        #endregion // Properties

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="filtersInfo">Filters info.</param>
        public PresetProcessingModel(IFiltersInfo filtersInfo, IResultFactory factory)
        {
            Factory = factory;
            _filtersInfo = filtersInfo;
        }

        #endregion // Constructors

        #region Methods

        /// <inheritdoc />
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public virtual IResult<Task<BitmapSource>> GetPreviewImage(IImageDocument document, ICommonLayersManager layersManager, IFiltersGroupDTO preset, IPreviewSettings previewSettings, CancellationToken token)
        {
            // Cancellation passes through unchanged, and any other failure is turned into
            // OperationCanceledException, so callers see every error as a cancelled preview and
            // the original exception is not kept.
            try
            {
                token.ThrowIfCancellationRequested();

                // If the current layer is not an ILayer this is null, the next call fails on it,
                // and the catch below reports it as cancellation.
                var layer = document.CurrentLayer as ILayer;
                // The steps run in this order: restore the layer and mask state, reset opacity and
                // amount, apply the pruned preset, then render, so the render operation is queued
                // after all the setup operations.
                RemoveAboveLayers(document, layersManager, layer, token);

                SetLayerProperties(document, token);

                AddPresetToProcessing(document, layersManager, preset, token);

                token.ThrowIfCancellationRequested();

                // The render settings are derived from the document's image storage just before
                // rendering, after the preset has been applied.
                RenderSetting renderSetting = previewSettings.GetRenderSettings(document.ImageStorage);

                token.ThrowIfCancellationRequested();
                // The returned task completes only when the processing manager runs the queued
                // render operation, not when this method returns.
                var result = AddRenderOperation(document, renderSetting, token);

                return result;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new OperationCanceledException();
            }
        }

        #region Private Methods

        /// <summary>
        /// Queues a new filter layer under parentID. It then adds one effect for each distinct
        /// EffectName that the filter reports for this layer type and raw state, sets those
        /// effects' parameters from the preset, and recurses into child filters with the new filter
        /// as their parent. Children always get isFirstChild false, and the layer must be a
        /// concrete Layer because of the ImageSource cast.
        /// </summary>
        protected virtual IResult<PresetProcessingModel> AddDevelopFilter(IImageDocument document, ILayer layer, AdjustmentLayerInfo filter, List<IEffectDTO> presetEffects, uint parentID, CancellationToken token, bool isFirstChild = false)
        {
            token.ThrowIfCancellationRequested();
            var filterID = document.NumberGeneratorService.GetNextID();

            token.ThrowIfCancellationRequested();
            document.ProcessingManager.EnqueueOperationMain(new AddFilterLayerOperation(parentID, filterID, isFirstChild));

            // Grouping by EffectName turns parameters, for example two named Exposure and one
            // named Tone, into two effects with two and one parameters.
            foreach (var effectsGroup in filter.GetEffects(layer.LayerType, layer.IsRaw).ToList().GroupBy(p => p.EffectName, x => x))
            {
                token.ThrowIfCancellationRequested();
                var effectName = effectsGroup.Key;
                var effectID = document.NumberGeneratorService.GetNextID();

                token.ThrowIfCancellationRequested();
                document.ProcessingManager.EnqueueOperationMain(new AddEffectOperation(((Layer)layer).ImageSource, filterID, effectID, effectName, null));

                effectsGroup.ToList().ForEach((dto) =>
                {
                    // The preset value is matched by ParamName; FirstOrDefault yields null when
                    // the preset has no such parameter, and SetEffectValue then leaves the
                    // default.
                    SetEffectValue(document, filterID, effectID, (IEffectDTO)dto.Clone(), presetEffects.FirstOrDefault(x => x.ParamName == dto.ParamName), token);
                });

                // The three Develop flags are written once for each effect group, always to the
                // group's own effect ID.
                SetDevelopParameters(document, layer, filterID, effectID, effectName, token);
            }

            token.ThrowIfCancellationRequested();
            // Child results are ignored; cancellation inside a child throws out of this whole
            // chain.
            filter.Child?.ForEach(x => AddDevelopFilter(document, layer, x, presetEffects, filterID, token));

            return Factory.CreateResult<PresetProcessingModel>().SetResult(this);
        }

        protected virtual IResult<PresetProcessingModel> SetEffectValue(IImageDocument document, uint filterID, uint effectID, IEffectDTO parameter, IEffectDTO presetParameter, CancellationToken token)
        {
            IResult<PresetProcessingModel> result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);
            // Here cancellation returns quietly instead of throwing, unlike most other steps.
            if (presetParameter is null || token.IsCancellationRequested)
            {
                return result;
            }

            // Parameters the preset did not change queue nothing, so the filter's own defaults
            // stay in place.
            if (!((EffectDTO)presetParameter).IsEffectChanged())
            {
                return result;
            }

            if (!ReferenceEquals(parameter, presetParameter))
            {
                ((EffectDTO)parameter).Value = presetParameter.Value;
            }

            // GetValue is read after the preset value has been copied in, so the queued operation
            // carries the preset's value.
            var effect = ((IEffectMIPL)parameter);
            var value = effect.GetValue();

            token.ThrowIfCancellationRequested();
            document.ProcessingManager.EnqueueOperationMain(new SetEffectParameterOperation(filterID, effectID,
                parameter.ParamName, value, effect.EffectName, false));

            // Only the optional-data types listed below queue a second operation; any other type
            // stops after the value.
            switch (parameter.OptionalDataType)
            {
                case OptionalDataTypes.ImageSource:
                    var path = presetParameter.OptionalData as string;

                    if (!string.IsNullOrEmpty(path) && File.Exists(path))
                    {
                        // For a path such as textures/grain.png the thumbnail
                        // textures/grain_tumb.jpeg is used when it exists; otherwise the original
                        // path is sent.
                        var fileName = Path.GetFileNameWithoutExtension(path) + "_tumb.jpeg";
                        var tumbPath = Path.Combine(Path.GetDirectoryName(path), fileName);

                        if (File.Exists(tumbPath))
                        {
                            path = tumbPath;
                        }
                    }

                    // An empty or missing path is still queued as it stands.
                    token.ThrowIfCancellationRequested();
                    document.ProcessingManager.EnqueueOperationMain(new SetOptionalDataParameterOperation(filterID, effectID, parameter.ParamName, path));
                    break;
                case OptionalDataTypes.Curve:
                // Curve and Unknown data are passed on exactly as the preset holds them.
                case OptionalDataTypes.Unknown:
                    token.ThrowIfCancellationRequested();
                    document.ProcessingManager.EnqueueOperationMain(new SetOptionalDataParameterOperation(filterID, effectID, parameter.ParamName, presetParameter.OptionalData));
                    break;
            }

            return result;
        }

        /// <summary>
        /// Copies the layer's lens distortion, chromatic aberration and defringe settings into the
        /// given effect as float Develop parameters.
        /// </summary>
        protected virtual IResult<PresetProcessingModel> SetDevelopParameters(IImageDocument document, ILayer layer, uint filterID, uint effectID, string effectName, CancellationToken token)
        {
            IResult<PresetProcessingModel> result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);

            SetDevelopParameterValue(document, filterID, effectID, "AutoLensCorrectionOn", Convert.ToSingle(layer.DevelopParameters.FixLensDistortion), token);
            SetDevelopParameterValue(document, filterID, effectID, "ChromaticAberrationOn", Convert.ToSingle(layer.DevelopParameters.RemoveChromaticAberration), token);
            SetDevelopParameterValue(document, filterID, effectID, "DefringeOn", Convert.ToSingle(layer.DevelopParameters.Defringe), token);

            return result;
        }

        /// <summary>
        /// Queues opacity 1 and filters amount 1 for the current layer; if cancellation is seen
        /// between them, the method returns without throwing and may leave only the first one
        /// queued.
        /// </summary>
        protected virtual IResult<PresetProcessingModel> SetLayerProperties(IImageDocument document, CancellationToken token)
        {
            IResult<PresetProcessingModel> result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);

            if (token.IsCancellationRequested)
            {
                return result;
            }

            document.ProcessingManager.EnqueueOperationMain(new SetLayerOpacityOperation(document.CurrentLayer.ID, 1));

            if (token.IsCancellationRequested)
            {
                return result;
            }

            document.ProcessingManager.EnqueueOperationMain(new SetFiltersAmountOperation(document.CurrentLayer.ID, 1));

            return result;
        }

        /// <summary>
        /// Makes currentLayer the document's current layer if it is not already, carries the
        /// transform across and queues a mask removal on the result.
        /// </summary>
        protected virtual IResult<PresetProcessingModel> RemoveAboveLayers(
            IImageDocument document, ICommonLayersManager layersManager, ILayer currentLayer, CancellationToken token)
        {
            IResult<PresetProcessingModel> result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);

            if (token.IsCancellationRequested)
            {
                return result;
            }

            // Both matrices are read before SetCurrentLayer, because after the switch
            // document.CurrentLayer refers to the new layer.
            Matrix prevMatrix = document.CurrentLayer.TransformMatrix;
            Matrix curMatrix = currentLayer.TransformMatrix;

            if (token.IsCancellationRequested)
            {
                return result;
            }

            if (document.CurrentLayer.ID != currentLayer.ID)
            {
                layersManager.SetCurrentLayer(document, currentLayer.ID);
            }

            // This step checks the document's own token rather than the one passed in.
            SyncLayersTransform(document, layersManager, prevMatrix, curMatrix);

            if (token.IsCancellationRequested)
            {
                return result;
            }

            // The returned task is not awaited, so this method finishes before the mask removal
            // runs.
            document.ProcessingManager.EnqueueOperationMainAsync(new RemoveMaskOperation(document.CurrentLayer.ID));

            return result;
        }

        /// <summary>
        /// Applies the current matrix to the document's current layer only when it differs from the
        /// previous one; equal matrices change nothing.
        /// </summary>
        protected virtual IResult<PresetProcessingModel> SyncLayersTransform(
            IImageDocument document, ICommonLayersManager layersManager, Matrix previous, Matrix current)
        {
            IResult<PresetProcessingModel> result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);

            document.CancellationToken.ThrowIfCancellationRequested();

            if (previous != current)
            {
                var parameter = new SetTransformMatrixParameters()
                {
                    LayerID = document.CurrentLayer.ID,
                    Matrix = current
                };
                layersManager.SetTransformMatrixFromDocument(document, parameter);
            }

            return result;
        }

        /// <summary>
        /// Queues one float parameter on the "Develop" effect; it throws if cancellation was
        /// requested.
        /// </summary>
        protected virtual IResult<PresetProcessingModel> SetDevelopParameterValue(IImageDocument document, uint filterID, uint effectID, string parameterName, float value, CancellationToken token)
        {
            IResult<PresetProcessingModel> result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);

            token.ThrowIfCancellationRequested();
            document.ProcessingManager.EnqueueOperationMain(new SetEffectParameterOperation(filterID, effectID, parameterName, value, "Develop", false));

            return result;
        }

        /// <summary>
        /// The preset object passed in is changed: its filters are replaced by the pruned list
        /// before the layers manager applies it to the current layer.
        /// </summary>
        protected virtual IResult<PresetProcessingModel> AddPresetToProcessing(IImageDocument document, ICommonLayersManager layersManager, IFiltersGroupDTO preset, CancellationToken token)
        {
            IResult<PresetProcessingModel> result = Factory.CreateResult<PresetProcessingModel>().SetResult(this);
            IResult<IList<IFilterDTO>> filtersResult = GetFiltersGroupDTOForProcessing(preset.Filters);
            result.AddPayload(filtersResult.GetPayload());

            preset.SetFilters(filtersResult.GetData());
            layersManager.UpdateFilterGroup(document, document.CurrentLayer.ID, preset, token);

            return result;
        }

        /// <summary>
        /// Walks the filter tree, dropping a filter only when it has a no-render effect and its
        /// type is Unknown. For example, an Unknown filter with MIPLSharpenEffect is dropped, while
        /// a typed filter with the same effect is kept. Sub-filters of kept filters are pruned the
        /// same way and payloads from every level are merged.
        /// </summary>
        protected IResult<IList<IFilterDTO>> GetFiltersGroupDTOForProcessing(IExtendedReadOnlyCollection<IFilterDTO> filters)
        {
            List<IFilterDTO> result = new List<IFilterDTO>();
            IResult<IList<IFilterDTO>> finalResult = Factory.CreateResult<IList<IFilterDTO>>().SetResult(result);

            for (var i = 0; i < filters.Count; ++i)
            {
                IFilterDTO filter = filters[i];

                var noRenderFilterResult = IsFilterConsistNoRenderEffect(filter);

                finalResult.AddPayload(noRenderFilterResult.GetPayload());
                if (noRenderFilterResult.GetData() && filter.FilterType == FilterType.Unknown)
                {
                    continue;
                }

                if (filter.SubFilters != null)
                {
                    var subFiltersResult = GetFiltersGroupDTOForProcessing(filter.SubFilters);

                    finalResult.AddPayload(subFiltersResult.GetPayload());
                    // The pruned children are written back onto the filter itself.
                    filter.SubFilters = subFiltersResult.GetData().ToExtendedReadOnly();
                }
                result.Add(filter);
            }

            return finalResult;
        }

        /// <summary>
        /// A null filter or a filter with null effects counts as having no no-render effect.
        /// </summary>
        protected virtual IResult<bool> IsFilterConsistNoRenderEffect(IFilterDTO filter)
        {
            IResult<bool> result = Factory.CreateResult<bool>();
            var findResult = filter?.Effects?.Any(e => _listNoRenderEffects.ToArray().Contains(e.EffectName));

            return result.SetResult(findResult ?? false);
        }

        /// <summary>
        /// Adds render operation to image processing queue
        /// </summary>
        /// <returns>Preview image as BitmapSource</returns>
        protected virtual IResult<Task<BitmapSource>> AddRenderOperation(IImageDocument document, RenderSetting renderSetting, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            IResult<Task<BitmapSource>> result = Factory.CreateResult<Task<BitmapSource>>();

            // The closure keeps renderSetting and is run by the processing manager with its
            // processing object when the operation comes up.
            var renderOper = new PauseOperation<BitmapSource>((processing) =>
            {
                return GetBitmapSource(processing, renderSetting);
            });

            token.ThrowIfCancellationRequested();
            Task<BitmapSource> task = document.ProcessingManager.EnqueueOperationMainAsync(renderOper);

            token.ThrowIfCancellationRequested();

            return result.SetResult(task);
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        protected virtual BitmapSource GetBitmapSource(IProcessingExtended processing, RenderSetting renderSetting)
        {
            try
            {
                // A null processing object or a null current image gives a null result.
                BitmapSource res = processing?.GetCurrentImage(renderSetting)?.GetImage(MonitorInfo.ColorContext, MonitorInfo.MiplColorProfile).GetData();

                // The flip or rotation is applied only to an image that exists and only when the
                // settings ask for one.
                if (res != null && FlipRotateHelper.CheckForFlipRotate(renderSetting.FlipRotateInfo))
                {
                    res = FlipRotateHelper.ApplyFlipRotateTransform(new WriteableBitmap(res), renderSetting.FlipRotateInfo);
                    // A frozen WPF bitmap can be read from other threads, which lets the image
                    // rendered on the processing side be used by the caller.
                    if (res.CanFreeze)
                    {
                        res.Freeze();
                    }
                }

                return res;
            }
            catch (Exception e)
            {
                // Errors are logged and turned into null, so the render task ends with a null
                // image instead of faulting.
                Log.Error(e);
                return null;
            }
        }

        #endregion // Private Methods

        /// <summary>
        /// Effect names that mark a filter as not rendered in the preview when its type is Unknown.
        /// </summary>
        internal static readonly string[] _listNoRenderEffects = new string[] { "MIPLDenoiseLaplacianEffect", "MIPLSharpenEffect", "MIPLDetailsEffect" };

        #endregion // Methods
    }
}
