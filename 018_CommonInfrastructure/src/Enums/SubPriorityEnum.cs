/*
 * Sub-priorities 200, 400 and 600, then RandomMiddle through Low4 as 601 to 605.
 */
namespace Common.Infrastructure.Enums
{
	public enum SubPriorityEnum
	{
		HighPriority   = 200,
		NormalPriority = 400,
		LowPriority    = 600,
		RandomMiddle,
		Lowest,
		Max,
		Min,
		Low4,
		SubPriority400 = NormalPriority,
		Normal = NormalPriority,
		Low = LowPriority,
	}
}
