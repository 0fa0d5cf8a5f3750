/*
 * Immutable payload of a filter update: the owning layer by its uint ID and the updated filter
 * data as the reference passed in, not checked for null.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.FilterUpdated.
    /// </summary>
    public class FilterUpdatedParameters
    {
        public FilterUpdatedParameters(uint layerID, IFilterDTO updatedFilter)
        {
            LayerID = layerID;
            UpdatedFilter = updatedFilter;
        }

        public uint LayerID { get; }
        public IFilterDTO UpdatedFilter { get; }
    }
}
