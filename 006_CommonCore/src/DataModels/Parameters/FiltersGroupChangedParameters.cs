/*
 * Immutable payload of a filter group change: the layer's uint ID, the group data held as
 * PresetData and a filter held as ScrollToFilter, each stored as passed and unchecked.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.FiltersGroupChanged.
    /// </summary>
    public class FiltersGroupChangedParameters
    {
        public FiltersGroupChangedParameters(uint layerID, IFiltersGroupDTO presetData, IFilterDTO scrollToFilter)
        {
            LayerID = layerID;
            PresetData = presetData;
            ScrollToFilter = scrollToFilter;
        }

        public uint LayerID { get; }
        public IFiltersGroupDTO PresetData { get; }
        public IFilterDTO ScrollToFilter { get; }
    }
}
