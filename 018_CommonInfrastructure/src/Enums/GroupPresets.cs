/*
 * Preset groups. All to More hold 1 to 4, and the four members after them take 5 to 8.
 */
namespace Common.Infrastructure.Enums
{
	public enum GroupPresets
	{
		All = 1,
		User = 2,
		Favorite = 3,
		More = 4,
		Particular,
		Standart,
		MoreGroup,
		BestLooks,
	}
}
