using System.Threading.Tasks;
namespace Common.Core.Interfaces
{
    using System.Collections.Generic;
    using System.Threading;

    using Common.Core.DataModels.Layers;
    using Common.Core.Interfaces.Filters;
    using Common.Infrastructure.Enums;

    using MiplWrapper;

    /// <summary>
    /// Filters are addressed by layer ID and filter ID within the document.
    /// </summary>
    public interface IFiltersManager : ICommonLayersManager
    {
        /// <summary>
        /// Добавляет фильтр присоединенный к данному слою
        /// </summary>
        /// <param name="document"> Текущий документ </param>
        /// <param name="filterType"> Тип фильтра </param>
        /// <param name="isLocalAdjustment"> includes this filter in the general list or not </param>
        IFilterDTO AddFilter(IImageDocument document, FilterType filterType, bool isLocalAdjustment = false);

        /// <summary>
        /// Проверка наличия фильтра в списке фильтров
        /// </summary>
        /// <param name="document"> документ </param>
        /// <param name="filterType"> тип фильтра </param>
        /// <returns> true, если присутствует </returns>
        bool CheckFilterExist(IImageDocument document, FilterType filterType);

        /// <summary>
        /// Resets one filter; the token allows the reset to be cancelled.
        /// </summary>
        Task ResetFilter(IImageDocument document, uint layerID, uint filterID, CancellationToken cancellationToken);

        Task ResetAllFilters(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        /// <summary>
        /// Synchronous, and addressed by filter ID alone, unlike the async per-layer removals.
        /// </summary>
        void RemoveFilter(IImageDocument document, uint filterID, CancellationToken cancellationToken);
        
        Task RemoveAllFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);
        
        void PreviewFilterBlendMode(IImageDocument document, uint layerID, uint filterID, MiplBlendMode blendMode);
        
        void PrepareFilterDodgeBurn(IImageDocument document, uint layerID, uint filterDodgeBurnID);
        
        IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn);
        
        List<IFilterDTO> GetFiltersDodgeBurn(ILayer parentLayer);
        
        /// <summary>
        /// Get returns an existing lens correction filter, while GetOrCreate adds one when it is
        /// missing.
        /// </summary>
        IFilterDTO GetLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        IFilterDTO GetOrCreateLensCorrectionFilter(IImageDocument document, uint layerID, CancellationToken cancellationToken);

        /// <summary>
        /// These disable and re-enable the other filters of a layer around work on an extra filter.
        /// </summary>
        Task SetAllFilterDisableForExtraFilter(IImageDocument document, uint layerID);
        
        Task SetAllFilterEnableForExtraFilter(IImageDocument document, uint layerID);

        void SelectFilter(IImageDocument document, uint filterID);
        
        bool IsCanContainLensCorrectionFilter(IImageDocument document, uint layerID);
    }
}
