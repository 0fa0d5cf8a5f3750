/*
 * Holds the ordered filter list of one layer together with the group's metadata, and is the only
 * way to change that list (SetFilters, Add, Insert, Remove, RemoveAt). Lookups and the change test
 * walk the list depth-first, taking in nested sub-filters through WithSubFilters. Clone copies
 * every field shallowly and then swaps in a new list of cloned top-level filters, so edits to the
 * copy's list never reach the source.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.DTO
{
    /// <summary>
    /// The ordered filters of one layer, used as a look or workspace. Amount starts at 1.
    /// </summary>
    public class FiltersGroupDTO : IFiltersGroupDTO, IFiltersGroupMIPL
    {
        /// <summary>
        /// Never null: it starts empty and SetFilters turns a null argument into an empty list.
        /// </summary>
        private List<IFilterDTO> _filters = new List<IFilterDTO>();

        public FiltersGroupDTO()
        {
            Amount = 1d;
        }

        /// <summary>
        /// Chaining to the parameterless constructor keeps Amount at 1 here too; that constructor
        /// leaves ID at 0.
        /// </summary>
        public FiltersGroupDTO(uint id) : this()
        {
            ID = id;
        }

        public uint ID { get; }
        public int IdGroup { get; set; }
        public string Name { get; set; }
        public double Amount { get; set; }
        /// <summary>
        /// Each read builds a new read-only wrapper around the list, so callers change filters only
        /// through the methods below.
        /// </summary>
        public IExtendedReadOnlyCollection<IFilterDTO> Filters => new ExtendedReadOnlyCollection<IFilterDTO>(_filters);
        public string Uuid { get; set; }
        public string LastAppliedPresetUuid { get; set; }
        public bool IsFavorite { get; set; }
        public string PresetFilePath { get; set; }
        public bool IsCompositePreset { get; set; }
        public byte Priority { get; set; }
        public string GroupIdentifier { get; set; }
        public uint LayerID { get; set; }

        /// <summary>
        /// The result is lazy and in pre-order. For example, A with sub-filter A1, which has A1a,
        /// followed by B gives A, A1, A1a, B.
        /// </summary>
        public IEnumerable<IFilterDTO> GetFiltersWithSubFilters()
        {
            return _filters.SelectMany(WithSubFilters);
        }

        public IFilterDTO FindFilter(uint filterID)
        {
            // Returns the first match in that pre-order walk, so a duplicate ID deeper down is
            // hidden. Returns null when nothing matches.
            return GetFiltersWithSubFilters().FirstOrDefault(x => x.ID == filterID);
        }

        public IFilterDTO FindFilter(FilterType filterType)
        {
            return GetFiltersWithSubFilters().FirstOrDefault(x => x.FilterType == filterType);
        }

        /// <summary>
        /// True when an effect of any filter or sub-filter differs from its default.
        /// </summary>
        public bool GetIsAnyFilterChanged()
        {
            // Filters whose Effects is null count as unchanged.
            return GetFiltersWithSubFilters().Any(x => x.Effects != null && x.Effects.Any(e => e.IsEffectChanged()));
        }

        /// <summary>
        /// A copy with copies of the filters.
        /// </summary>
        public IFiltersGroupDTO Clone()
        {
            var clone = (FiltersGroupDTO)MemberwiseClone();
            // Only top-level filters are cloned here; how deep each copy goes depends on that
            // filter's own Clone.
            clone._filters = _filters.Select(x => (IFilterDTO)x.Clone()).ToList();
            return clone;
        }

        public void SetFilters(IList<IFilterDTO> filters)
        {
            // ToList gives the group a list of its own, so later changes to the caller's list do
            // not show up here.
            _filters = filters?.ToList() ?? new List<IFilterDTO>();
        }

        public void Remove(IFilterDTO filterDto)
        {
            // Removes only the first occurrence, by the list's equality. It does nothing when the
            // filter is absent.
            _filters.Remove(filterDto);
        }

        public void RemoveAt(int index)
        {
            _filters.RemoveAt(index);
        }

        public void Insert(int index, IFilterDTO newFilter)
        {
            // Index may equal Count to append; a larger or negative index makes List throw
            // ArgumentOutOfRangeException.
            _filters.Insert(index, newFilter);
        }

        public void Add(IFilterDTO filter)
        {
            _filters.Add(filter);
        }

        private static IEnumerable<IFilterDTO> WithSubFilters(IFilterDTO filter)
        {
            // Each filter is yielded before its sub-filters, which gives the pre-order used by
            // FindFilter.
            yield return filter;
            if (filter.SubFilters == null)
            {
                yield break;
            }

            foreach (var subFilter in filter.SubFilters.SelectMany(WithSubFilters))
            {
                yield return subFilter;
            }
        }
    }
}
