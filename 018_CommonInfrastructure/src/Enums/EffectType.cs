/*
 * Effect control or data kinds, numbered 0 to 6.
 */
namespace Common.Infrastructure.Enums
{
	public enum EffectType
	{
		Slider,
		Combobox,
		Checkbox,
		ToggleButton,
		OptionalData,
		Buffer,
		Unknown,
	}
}
