/*
 * Exposes a filter group's layer, identifier, priority and Uuid for MIPL.
 */
using MiplWrapper;

namespace Common.Core.Interfaces.Filters
{
	public interface IFiltersGroupMIPL
	{
		uint LayerID { get; set; }
		string GroupIdentifier { get; }
		byte Priority { get; }
		string Uuid { get; }
	}
}
