/*
 * Exposure references. Highest, Medium and Lowest are aliases of 2, 1 and 0.
 */
namespace Common.Infrastructure.Enums
{
	public enum EVReference
	{
		LowestEV,
		MediumEV,
		HighestEV,
		Brightest,
		Darkest,
		Highest = HighestEV,
		Medium = MediumEV,
		Lowest = LowestEV,
	}
}
