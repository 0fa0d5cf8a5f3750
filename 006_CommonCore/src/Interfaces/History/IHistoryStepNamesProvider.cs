/*
 * Produces history step titles for deleting one filter or all filters of a layer.
 */
namespace Common.Core.Interfaces.History
{
	public interface IHistoryStepNamesProvider
	{
		string GetDeleteFilterText(string deletedFilterName);
		string DeleteAllFiltersText(string layerName);
	}
}
