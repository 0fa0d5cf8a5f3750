/*
 * Immutable payload that pairs the layer object with the filter data that changed in it; both
 * references are stored as passed, with no null checks.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.FilterChanged.
    /// </summary>
    public class FilterChangedParameters
    {
        public FilterChangedParameters(ILayer layer, IFilterDTO filter)
        {
            Layer = layer;
            Filter = filter;
        }

        public ILayer Layer { get; }
        public IFilterDTO Filter { get; }
    }
}
