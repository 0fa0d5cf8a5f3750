/*
 * Holds adjustment layer and category information, with a Load method. Adjustment layer info can
 * be looked up by filter name, by identifier string or by FilterType.
 */
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
	public interface IFiltersInfo
	{
		IReadOnlyCollection<AdjustmentLayerInfo> AllLayerInfos { get; }
		IReadOnlyCollection<CategoryInfo> CategoryInfo { get; }
		void Load();
		AdjustmentLayerInfo GetAdjustmentLayerInfoByFilterName(string filterName);
		AdjustmentLayerInfo GetAdjustmentLayerInfo(string filterIdentifier);
		AdjustmentLayerInfo GetAdjustmentLayerInfo(FilterType filterType);
	}
}
