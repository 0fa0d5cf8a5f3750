/*
 * Export bit depth. BitPerChannel8 is another name for Bpp8, value 0.
 */
namespace Common.Infrastructure.DataModels.Export.Enums
{
	[System.Serializable]
	public enum ColorDepths
	{
		Bpp8,
		Bpp16,
		BitPerChannel8 = Bpp8,
	}
}
