/*
 * Reconciles a layer's current filters and effects with those recorded in a history step, sending
 * each change it finds through the injected layers manager. DeleteWasteFilters walks the current
 * filters and removes every one that FindFilter cannot match in the history list. FindFilter
 * matches by equal State first and otherwise by the same FilterType at the same index.
 * CheckFilterValues and CheckEffectState copy opacity, enabled flag, blend mode, hidden flag,
 * effect value and optional data from the history side onto the current side, and AddFilter
 * creates a new filter from a history entry. The manager is the only state held.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.Models.History
{
    internal class FiltersGroupParserModel
    {
        /// <summary>
        /// Applies every change to the document; this class only decides which changes are needed.
        /// </summary>
        private readonly ICommonLayersManager _layersManager;

        public FiltersGroupParserModel(ICommonLayersManager layersManager)
        {
            _layersManager = layersManager;
        }

        /// <summary>
        /// Удаляет лишние фильтры
        /// </summary>
        public void DeleteWasteFilters<T>(T document, uint layerID,
            List<IFilterDTO> historyFilters, List<IFilterDTO> currentFilters, CancellationToken cancellationToken)
           where T : IImageDocument
        {
            // A null current list means there is nothing to remove. A null history list makes
            // FindFilter return null, so every current filter is then deleted.
            if (currentFilters == null)
            {
                return;
            }

            // The index i is passed as the positional fallback for FindFilter, so it must stay
            // aligned with the order of currentFilters.
            for (int i = 0;
                 i < currentFilters.Count;
                 ++i)
            {
                if (FindFilter(currentFilters[i], i, historyFilters) != null)
                {
                    continue;
                }

                DeleteFilter(document, layerID, currentFilters[i], cancellationToken);
            }
        }

        /// <summary>
        /// Находит фильтр
        /// </summary>
        public IFilterDTO FindFilter(IFilterDTO searchFilter, int searchFilterIndex,
            List<IFilterDTO> listFilters)
        {
            if (listFilters == null)
            {
                return null;
            }

            // The first State match wins, so if several history entries share a State, only the
            // earliest one is ever returned.
            var foundFilter = listFilters.FirstOrDefault(y => y.State == searchFilter.State);

            if (foundFilter == null)
            {
                // This is the fallback when no State matches. For example, with index 2 and a
                // history list of three filters whose item 2 has the same FilterType, that item is
                // taken even though the states differ. The bounds check covers a history list
                // shorter than the current one.
                if (searchFilterIndex < listFilters.Count && searchFilter.FilterType == listFilters[searchFilterIndex].FilterType)
                {
                    foundFilter = listFilters[searchFilterIndex];
                }
            }

            return foundFilter;
        }

        /// <summary>
        /// Проверяет можно ли эффект сделать обязательным
        /// </summary>
        public void CheckEffectState<T>(T document, uint layerID, uint filterID, IEffectDTO historyEffectDTO, IEffectDTO currentEffectDTO, CancellationToken cancellationToken)
            where T : IImageDocument
        {
            if (historyEffectDTO == null)
            {
                // Both DTOs are required because the code compares their values and copies
                // optional data from one to the other.
                throw new System.ArgumentNullException("historyEffectDTO", "Error in history: Check Effect State");
            }

            if (currentEffectDTO == null)
            {
                throw new System.ArgumentNullException("currentEffectDTO", "Error in history: Check Effect State");
            }

            // The effect parameter is written only when the values differ under Equals.
            if (!currentEffectDTO.Value.Equals(historyEffectDTO.Value))
            {
                _layersManager.SetEffectParameter(document, currentEffectDTO, historyEffectDTO);
            }

            // Optional data is reapplied whenever the history effect has a non-default data type,
            // without comparing it to the current data. OptionalDataInfo is set on the current DTO
            // before the manager call.
            if (historyEffectDTO.OptionalDataType != default)
            {
                currentEffectDTO.OptionalDataInfo = historyEffectDTO.OptionalDataInfo;
                _layersManager.SetParameterOptionalData(document, currentEffectDTO, historyEffectDTO.OptionalData, cancellationToken);
            }
        }

        /// <summary>
        /// Проверяет можно ли фильтр сделать обязательным
        /// </summary>
        public void CheckFilterValues<T>(T document, uint layerID, IFilterDTO historyFilter, IFilterDTO currentFilter)
            where T : IImageDocument
        {
            // Because the tolerance is double.Epsilon, any nonzero opacity difference triggers an
            // update.
            if (System.Math.Abs(currentFilter.Opacity - historyFilter.Opacity) > double.Epsilon)
            {
                _layersManager.SetFilterOpacity(document, layerID, currentFilter.ID, historyFilter.Opacity);
            }

            if (currentFilter.LayerEnabled != historyFilter.LayerEnabled)
            {
                // Only LayerEnabledEnum.Enabled maps to true; any other value disables the filter.
                var enabled = historyFilter.LayerEnabled == Infrastructure.Enums.LayerEnabledEnum.Enabled;
                _layersManager.SetFilterEnabled(document, layerID, currentFilter.ID, enabled);
            }

            if (historyFilter.BlendMode != currentFilter.BlendMode)
            {
                _layersManager.SetFilterBlendMode(document, layerID, currentFilter.ID, historyFilter.BlendMode);
            }

            if (historyFilter.IsHidden != currentFilter.IsHidden)
            {
                (currentFilter as FilterDTO).SetIsHiddenFilter(historyFilter.IsHidden);
            }
        }

        /// <summary>
        /// Добавляет фильтр в слой
        /// </summary>
        public IFilterDTO AddFilter<T>(T document, uint layerID, IFilterDTO historyFilter)
            where T : IImageDocument
        {
            // The filter type comes from the history filter, and the whole history DTO is passed
            // along with it.
            return _layersManager.AddFilter(document, layerID, historyFilter.FilterType, historyFilter);
        }

        /// <summary>
        /// Устанавливает Uuid фильтра
        /// </summary>
        public void SetFiltersGroupUuid(IFiltersGroupDTO filtersGroup, string uuid)
        {
            filtersGroup.Uuid = uuid;
        }

        /// <summary>
        /// Удаляет фильтр из слоя
        /// </summary>
        private void DeleteFilter<T>(T document, uint layerID, IFilterDTO filter, CancellationToken cancellationToken)
            where T : IImageDocument
        {
            // Removes the filter by its ID and passes the cancellation token on to the manager.
            _layersManager.RemoveFilter(document, layerID, filter.ID, cancellationToken);
        }
    }
}
