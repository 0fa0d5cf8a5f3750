/*
 * Three develop parameters, numbered 0 to 2 in declared order.
 */
namespace Common.Infrastructure.Enums
{
	public enum DevelopParametersEnum
	{
		FixLensDistortion,
		RemoveChromaticAberration,
		Defringe,
	}
}
