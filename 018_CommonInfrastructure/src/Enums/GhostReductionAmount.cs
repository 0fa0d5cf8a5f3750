/*
 * Ghost reduction strength, from Low (0) to Highest (3).
 */
namespace Common.Infrastructure.Enums
{
	public enum GhostReductionAmount
	{
		Low,
		Medium,
		High,
		Highest,
	}
}
