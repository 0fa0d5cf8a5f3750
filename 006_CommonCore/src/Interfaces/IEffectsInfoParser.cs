/*
 * Parses a plist root node into adjustment layer infos and returns the categories through an out
 * list.
 */
using System.Collections.Generic;
using Common.Core.DataModels;
using PListNet.Nodes;

namespace Common.Core.Interfaces
{
	public interface IEffectsInfoParser
	{
		IReadOnlyCollection<AdjustmentLayerInfo> GetCategoriesInfo(DictionaryNode rootNode, out List<CategoryInfo> categories);
	}
}
