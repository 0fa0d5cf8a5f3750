/*
 * Optional data kinds, numbered 0 to 24 by position. Digits inside names are not values:
 * MaskColorInfo_10022 is 11.
 */
namespace Common.Infrastructure.Enums
{
	public enum OptionalDataTypes
	{
		None,
		ArrayReal,
		Image,
		ArrayParameter,
		String,
		NamedString,
		LUT3dImage,
		Texture,
		Unknown,
		StatelessOptionalDataPathOrig,
		Curve,
		MaskColorInfo_10022,
		HistogramDataForLightPixelsCurve,
		HistogramDataForDarkPixelsCurve,
		LutCurve,
		RawPp3Path,
		RawImagePath,
		ColorCurve,
		StatelessOptionalDataPath,
		ChannelMixMatrix,
		Vector,
		Float,
		ShadersPath_v2_1003,
		TemperatureAndTint_2,
		ImageSource,
	}
}
