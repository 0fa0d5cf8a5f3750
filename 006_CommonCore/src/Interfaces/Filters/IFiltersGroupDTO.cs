/*
 * Describes a filter group bound to a layer: its filters, and preset metadata such as Uuid, last
 * applied preset, favorite flag, file path, priority and group identifier. It also has methods to
 * find, add, insert, remove or replace filters. FindFilter works by filter ID or by FilterType,
 * and Clone returns IFiltersGroupDTO directly rather than object.
 */
using System.Collections.Generic;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
	public interface IFiltersGroupDTO
	{
		uint ID { get; }
		int IdGroup { get; set; }
		string Name { get; set; }
		double Amount { get; set; }
		IExtendedReadOnlyCollection<IFilterDTO> Filters { get; }
		IEnumerable<IFilterDTO> GetFiltersWithSubFilters();
		IFilterDTO FindFilter(uint filterID);
		IFilterDTO FindFilter(FilterType filterType);
		bool GetIsAnyFilterChanged();
		string Uuid { get; set; }
		string LastAppliedPresetUuid { get; set; }
		bool IsFavorite { get; set; }
		string PresetFilePath { get; set; }
		bool IsCompositePreset { get; set; }
		byte Priority { get; set; }
		string GroupIdentifier { get; set; }
		IFiltersGroupDTO Clone();
		void SetFilters(IList<IFilterDTO> filters);
		uint LayerID { get; set; }
	    void Remove(IFilterDTO filterDto);
	    void RemoveAt(int index);
	    void Insert(int index, IFilterDTO newFilter);
	    void Add(IFilterDTO filter);
	}
}
