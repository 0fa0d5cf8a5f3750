/*
 * Declares the lookup for retired filters: whether a filter is legacy, whether its notice was
 * seen, marking it seen, its description, and an event raised on marking.
 */
using System;
using Common.Infrastructure.Enums;

namespace Common.Settings.Helpers
{
    public interface ILegacyFiltersHelper
    {
        event Action<FilterType> LegacyFilterSeen;
        bool IsLegacyFilter(FilterType filter);
        bool IsLegacyFilterSeen(FilterType filter);
        void SetLegacyFilterSeen(FilterType filter);
        string GetLegacyFilterDescription(FilterType filter);
    }
}
