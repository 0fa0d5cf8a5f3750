/*
 * Builds filter DTOs for a layer, either one by FilterType or a whole FilterGroupType set.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
	public interface IFiltersDTOFactory
	{
		IFilterDTO CreateFilter(ILayer layer, FilterType filterType);
		List<IFilterDTO> CreateFilters(FilterGroupType type, ILayer layer);
		string GetFilterNameOriginal(FilterType filterType);
	}
}
