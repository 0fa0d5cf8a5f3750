/*
 * Layer enable states: twelve distinct values from 0 to 11, with no aliases.
 */
namespace Common.Infrastructure.Enums
{
	public enum LayerEnabledEnum
	{
		Enable,
		DisableInHierarchy,
		DisableByUser,
		Enabled,
		Disabled,
		DisabledForBackward,
		False,
		True,
		NoImageOverwritten,
		Normal,
		Active,
		LayerMask_On,
	}
}
