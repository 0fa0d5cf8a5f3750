/*
 * Export resolution unit. DotsPerInch equals PixelsPerInch, value 0.
 */
namespace Common.Infrastructure.DataModels.Export.Enums
{
	[System.Serializable]
	public enum ResolutionUnits
	{
		PixelsPerInch,
		PixelsPerCentimetre,
		DotsPerInch = PixelsPerInch,
	}
}
