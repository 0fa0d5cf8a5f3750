/*
 * Two application kinds: Normal (0) and Sydalin3 (1).
 */
namespace Common.Infrastructure.Enums
{
	public enum ApplicationTypeEnum
	{
		Normal,
		Sydalin3,
	}
}
