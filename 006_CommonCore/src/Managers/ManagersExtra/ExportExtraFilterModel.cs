/*
 * CreateFilter builds a filter DTO from the registered filter info with fresh IDs, and
 * AddFilterToProcessing queues the operations that attach it to a layer of a processing. They are
 * used in that order: AddFilterToProcessing groups the effects by the effect IDs that CreateFilter
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations.Layers;
using Common.Core.Storages;
using Common.Infrastructure.Enums;

namespace Common.Core.Managers.ManagersExtra
{
    /// <summary>
    /// Builds a filter that is applied only on export (e.g. sharpening) and adds it to the copy
    /// processing that does the export, so the document's own layers stay unchanged.
    /// </summary>
    public class ExportExtraFilterModel
    {
        private readonly INumberGeneratorService _numberGenerator;
        private readonly IFiltersInfo _filtersInfo;

        public ExportExtraFilterModel(INumberGeneratorService numberGenerator, IFiltersInfo filtersInfo, IEffectParameterFactory effectParameterFactory)
        {
            _numberGenerator = numberGenerator;
            _filtersInfo = filtersInfo;
        }

        /// <summary>
        /// Parameters named in effectValues take the given value, the others their default. Null when
        /// the filter is unknown.
        /// </summary>
        public IFilterDTO CreateFilter(string filterName, List<KeyValuePair<string, double>> effectValues)
        {
            var filterInfo = _filtersInfo.GetAdjustmentLayerInfoByFilterName(filterName);
            if (filterInfo == null)
            {
                return null;
            }

            // The filter gets its own ID, and all effects sharing one effect name share one
            // further ID; both come from the injected generator.
            var filterID = _numberGenerator.GetNextID();
            var filter = new FilterDTO(filterInfo.Identifier.ToFilterType(), filterInfo.Name, filterInfo.NameOriginal, filterInfo.Order, filterInfo.EffectsGroups, filterID);
            var effects = new List<IEffectDTO>();
            foreach (var group in filterInfo.GetEffects(LayerTypeEnum.Adjustments, false).GroupBy(x => x.EffectName))
            {
                var effectID = _numberGenerator.GetNextID();
                foreach (var item in group)
                {
                    // Clones each effect, so setting IDs and values does not change the registered
                    // filter info.
                    var effect = (EffectDTO)item.Clone();
                    effect.EffectID = effectID;
                    effect.FilterID = filterID;
                    // The first matching key wins: with effectValues holding ("Amount", 50), a
                    // parameter named Amount gets 50 and any other keeps its default. A null list
                    // leaves every default.
                    effect.Value = effectValues?.Where(x => x.Key == effect.ParamName).Select(x => (double?)x.Value).FirstOrDefault() ?? effect.Default;
                    effects.Add(effect);
                }
            }

            filter.Effects = effects;
            return filter;
        }

        public void AddFilterToProcessing(IProcessing processing, ILayer layer, IFilterDTO filter, uint layerID)
        {
            if (processing == null || filter == null)
            {
                return;
            }

            // The filter layer is queued before its effects, which refer to the filter ID; a null
            // layer passes a null image source.
            processing.EnqueueOperation(new AddFilterLayerOperation(layerID, filter.ID));
            foreach (var group in filter.Effects.OfType<EffectDTO>().GroupBy(x => x.EffectID))
            {
                processing.EnqueueOperation(new AddEffectOperation(layer?.ImageSource, filter.ID, group.Key, group.First().EffectName, group));
            }
        }
    }
}
