/*
 * Export compression choices. Lzw and LZW are the same value, 1.
 */
namespace Common.Infrastructure.DataModels.Export.Enums
{
	[System.Serializable]
	public enum CompressionTypes
	{
		None,
		LZW,
		PackBits,
		Lzw = LZW,
	}
}
