/*
 * Describes a filter: its type, order number, mask image, effects as a flat list and in groups,
 * nested sub-filters, and its parent IDs. GetEffect looks an effect up by paramName, the name the
 * effect contract marks as unique within one filter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Enums;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
	public interface IFilterDTO : ILayout, ICloneable, IMaskInfo
    {
		string NameOriginal { get; }
		int OrderNumber { get; }
		FilterType FilterType { get; }
        BitmapSource ImageMask { get; set; }
        List<IEffectDTO> Effects { get; }

	    List<EffectsGroup> EffectsGroups { get; }

	    IList<IEffectDTO> GetGroupedEffects(EffectsGroupType groupType);
		IExtendedReadOnlyCollection<IFilterDTO> SubFilters { get; set; }
        uint ParentID { get; }
        uint ParentLayerID { get; }
        bool IsFilterWrapped { get; }
		bool IsFilterUnchangeable { get; }
		IEffectDTO GetEffect(string paramName);
	}
}
