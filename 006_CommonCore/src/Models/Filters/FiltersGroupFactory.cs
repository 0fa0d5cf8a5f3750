/*
 * Creates filter group DTOs of type T by reflection, so T must have a public constructor that
 * takes a uint id, or one with no arguments. A missing constructor is found only at runtime.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.Models.Filters
{
    public class FiltersGroupFactory<T> :
        IFiltersGroupFactory
        where T : IFiltersGroupDTO
    {
        public IFiltersGroupDTO CreateFiltersGroupDTO(uint id)
        {
            return (IFiltersGroupDTO) System.Activator.CreateInstance(typeof(T), id);
        }

        public IFiltersGroupDTO CreateFiltersGroupDTO()
        {
            return (IFiltersGroupDTO) System.Activator.CreateInstance(typeof(T));
        }

        public IFiltersGroupDTO CreateFiltersGroupDTO(uint id, string name)
        {
            // Name is set after construction, so this overload needs only T's uint constructor.
            var filtersGroup = CreateFiltersGroupDTO(id);
            filtersGroup.Name = name;
            return filtersGroup;
        }
    }
}
