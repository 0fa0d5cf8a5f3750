/*
 * Wraps the filter model whose state changed, passed as the payload of filter-change events.
 */
using Common.Filters.Interfaces;
 
namespace Common.Filters.Events
{
    public class FilterChangedParameters
    {
        public IFilterModel Filter { get; }
        public FilterChangedParameters(IFilterModel filter)
        {
            Filter = filter;
        }
    }
}
