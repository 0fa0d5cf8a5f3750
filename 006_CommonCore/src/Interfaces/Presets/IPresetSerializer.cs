/*
 * Serializes a filter group with a priority into a user directory and returns the result.
 */
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets;

namespace Common.Core.Interfaces.Presets
{
	public interface IPresetSerializer
	{
		SerializePresetResult Serialize(IFiltersGroupDTO preset, int priority, string pathToUserDirectory);
	}
}
