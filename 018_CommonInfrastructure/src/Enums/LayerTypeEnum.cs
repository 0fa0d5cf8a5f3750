/*
 * Layer kinds: eleven distinct values from 0 to 10.
 */
namespace Common.Infrastructure.Enums
{
	public enum LayerTypeEnum
	{
		Image,
		Adjustment,
		Layer,
		AdjustmentsLayer,
		Copy,
		Adjustments,
		Grade,
		AdjustmentLayer,
		NonImageLayer,
		ImageLayer,
		Regular,
	}
}
