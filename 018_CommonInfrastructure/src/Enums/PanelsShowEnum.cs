/*
 * Panel choice: RightPanel (0) or PresetsPanel (1).
 */
namespace Common.Infrastructure.Enums
{
	public enum PanelsShowEnum
	{
		RightPanel,
		PresetsPanel,
	}
}
