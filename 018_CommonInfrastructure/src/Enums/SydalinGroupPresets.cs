/*
 * Preset groups counted from Essentials at 5 up to 28. All, User, Favorite and More are 21, 22, 25
 * and 26 here, unlike in GroupPresets.
 */
namespace Common.Infrastructure.Enums
{
	public enum SydalinGroupPresets
	{
		Essentials = 5,
		Dramatic,
		Landscape,
		Portrait,
		Street,
		Travel,
		Aerial,
		AccentAI,
		Corporate,
		AnalogStyle,
		Lifestyle,
		BWBasic,
		Professional,
		Creative,
		BWFilmEmulation,
		Analog,
		All,
		User,
		SydalinSixsLifestyle,
		AccentAi,
		Favorite,
		More,
		BW_FilmEmulation,
		MoreSydalinLooks,
    }
}
