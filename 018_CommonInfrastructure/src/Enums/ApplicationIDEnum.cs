/*
 * Application identifiers. None is 0 and the default, and the rest follow from 1 in order.
 */
namespace Common.Infrastructure.Enums
{
	public enum ApplicationIDEnum
	{
		None,
		Sydalin3,
		SydalinFlex,
        Sydalin4,
		SydalinAI4,
		SydalinNeo,
		SydalinAI,
		ImageConverter,
		MiplL5,
		MiplL4,
		S8,
		LCC,
		B612,
		Staxx,
		DeepSkyStacker,
		Sydalin,
		Rembrandt,
		Aurora,
		Vega,
	}
}
