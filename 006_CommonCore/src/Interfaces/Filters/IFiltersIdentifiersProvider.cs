/*
 * Returns the filter types that belong to a given filter group type.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
    public interface IFiltersIdentifiersProvider
    {
        List<FilterType> GetFilterIdentifiers(FilterGroupType groupType);
    }
}
