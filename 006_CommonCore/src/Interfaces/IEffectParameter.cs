/*
 * A named float parameter with current, minimum, maximum and default values.
 */
namespace Common.Core.Interfaces
{
	public interface IEffectParameter
	{
		string Name { get; }
		float Value { get; }
		float MinimumValue { get; }
		float MaximumValue { get; }
		float DefaultValue { get; }
	}
}
