/*
 * Preset group ids set explicitly from 5 to 12. The last three members take 13, 14 and 15.
 */
namespace Common.Infrastructure.Enums
{
	public enum AuroraGroupPresets
	{
		Architecture = 5,
		Artistic = 6,
		Dramatic = 7,
		Essentials = 8,
		Landscape = 9,
		SergeRamelli = 10,
        NorlaRio = 11,
		RandyVanDuinen = 12,
		RandyVan,
		SergeBribetix,
		Essential,
	}
}
