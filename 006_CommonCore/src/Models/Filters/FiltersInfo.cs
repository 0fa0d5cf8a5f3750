/*
 * Holds the filter list and the categories parsed from the provider's bytes. Until Load runs, both
 * lists are empty and every lookup returns null. Load replaces both lists together, and each
 * lookup scans AllLayerInfos and returns the first match.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Filters
{
    /// <summary>
    /// The filters and their categories, read from the effects info plist the provider gives.
    /// </summary>
    public class FiltersInfo : IFiltersInfo
    {
        private readonly IFiltersInfoProvider _filtersInfoProvider;
        private readonly IEffectsInfoParser _effectsInfoParser;

        public FiltersInfo(IFiltersInfoProvider filtersInfoProvider, IEffectsInfoParser effectsInfoParser)
        {
            _filtersInfoProvider = filtersInfoProvider;
            _effectsInfoParser = effectsInfoParser;
            // Empty lists keep lookups made before Load from throwing.
            AllLayerInfos = new List<AdjustmentLayerInfo>();
            CategoryInfo = new List<CategoryInfo>();
        }

        public IReadOnlyCollection<AdjustmentLayerInfo> AllLayerInfos { get; private set; }
        public IReadOnlyCollection<CategoryInfo> CategoryInfo { get; private set; }

        public void Load()
        {
            using (var stream = new MemoryStream(_filtersInfoProvider.GetFiltersInfo()))
            {
                // The cast throws when the plist root is not a dictionary, and the exception
                // leaves Load with the previous lists still in place.
                var rootNode = (DictionaryNode)PList.Load(stream);
                // The parser returns the layer infos and hands the categories back through the out
                // parameter.
                AllLayerInfos = _effectsInfoParser.GetCategoriesInfo(rootNode, out var categories);
                CategoryInfo = categories;
            }
        }

        public AdjustmentLayerInfo GetAdjustmentLayerInfoByFilterName(string filterName)
        {
            // Matches on NameOriginal and returns null when no filter has that name, or the first
            // one when several do.
            return AllLayerInfos.FirstOrDefault(info => info.NameOriginal == filterName);
        }

        public AdjustmentLayerInfo GetAdjustmentLayerInfo(string filterIdentifier)
        {
            return AllLayerInfos.FirstOrDefault(info => info.Identifier == filterIdentifier);
        }

        public AdjustmentLayerInfo GetAdjustmentLayerInfo(FilterType filterType)
        {
            return AllLayerInfos.FirstOrDefault(info => info.FilterType == filterType);
        }
    }
}
