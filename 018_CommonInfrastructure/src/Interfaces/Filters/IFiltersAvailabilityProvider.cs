/*
 * Reports which filters and tools are unsupported as read-only lists. The lists are split into
 * filter types, tool names, extension and feature tool names, and lite-version filters.
 * NotSupportedFiltersUpdated is raised so subscribers can read the lists again.
 * GetActiveFilterType maps one FilterType to another.
 */
using System;
using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Filters
{
    public interface IFiltersAvailabilityProvider
    {
        IReadOnlyList<FilterType> NotSupportedFilters { get; }
        IReadOnlyList<string> NotSupportedToolsNames { get; }
        IReadOnlyList<string> NotSupportedExtensionToolsNames { get; }
        IReadOnlyList<string> NotSupportedFeatureToolsNames { get; }
        IReadOnlyList<FilterType> NotSupportedLiteVersionFilters { get; }
        event Action NotSupportedFiltersUpdated;
        FilterType GetActiveFilterType(FilterType filterType);
    }
}
