/*
 * Builds the right panel's filter tabs from the filters description. Each category whose name
 * parses as a filter group becomes a tab, and each of its adjustment layer entries becomes a
 * filter view model whose controls come from the given effects factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Sydalin.Filters.Interfaces;
using Sydalin4.Filters.ViewModels;
using Sydalin4.RightPanel.ViewModels.TabButtons;

namespace Sydalin.Filters.Models
{
    /// <summary>
    /// One tab for each category of the filters description named after a filter group, with the
    /// category's filters as the current layer takes them.
    /// </summary>
    public class FiltersFactory : IFiltersFactory
    {
        private readonly IFiltersInfo _filtersInfo;

        public FiltersFactory(IFiltersInfo filtersInfo)
        {
            _filtersInfo = filtersInfo;
        }

        public List<FiltersTabButtonViewModel> CreateTabs(IImageDocument document, IEffectsFactory effectsFactory)
        {
            // The current layer is read once, before any tab is made, so every filter's parameter
            // list fits that layer's type and raw flag.
            var layer = document.LayersService.GetCurrentLayer(document);
            // Categories whose names are not FilterGroupType members are dropped here, which keeps
            // the Enum.Parse below from throwing; the tabs keep the description's category order.
            return _filtersInfo.CategoryInfo
                .Where(category => Enum.IsDefined(typeof(FilterGroupType), category.Name))
                .Select(category => new FiltersTabButtonViewModel(Enum.Parse<FilterGroupType>(category.Name),
                    category.AdjustmentLayersInfo.Select(info => new FilterViewModel(document,
                        new FilterDTO(info.FilterType, info.Name, info.NameOriginal, info.Order, info.EffectsGroups)
                        {
                            Effects = info.GetEffects(layer.LayerType, layer.IsRaw)
                        },
                        effectsFactory)).ToList()))
                .ToList();
        }
    }
}
