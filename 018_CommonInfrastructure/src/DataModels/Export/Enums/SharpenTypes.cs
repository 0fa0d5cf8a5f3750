/*
 * Export sharpening levels, from None (0) to High (3).
 */
namespace Common.Infrastructure.DataModels.Export.Enums
{
	[System.Serializable]
	public enum SharpenTypes
	{
		None,
		Low,
		Medium,
		High
	}
}
