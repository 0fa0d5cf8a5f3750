/*
 * Exposes only the numeric ID of a filter for MIPL.
 */
namespace Common.Core.Interfaces.Filters
{
	internal interface IFilterMIPL
	{
		uint ID { get; }
	}
}
