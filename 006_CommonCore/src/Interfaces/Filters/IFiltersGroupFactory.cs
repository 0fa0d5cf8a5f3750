/*
 * Creates filter group DTOs, optionally given an ID and a name.
 */
namespace Common.Core.Interfaces.Filters
{
	public interface IFiltersGroupFactory
	{
		IFiltersGroupDTO CreateFiltersGroupDTO(uint filtersGroupId);
		IFiltersGroupDTO CreateFiltersGroupDTO();
		IFiltersGroupDTO CreateFiltersGroupDTO(uint filtersGroupId, string name);
	}
}
