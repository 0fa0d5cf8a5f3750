/*
 * Outcomes of adding presets; None is the default value, zero.
 */
namespace Common.Core.Enums
{
	public enum AddPresetsResultEnum
	{
		None,
		AllOfPresetsAdded,
		SomeOfPresetsAdded,
		NoneOfPresetsAdded,
		Fail,
		LowCompatibilityLevel,
		MostFilterNotCompatible
	}
}
