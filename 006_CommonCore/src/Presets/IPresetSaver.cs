using Common.Core.Interfaces.Filters;

namespace Common.Core.Presets
{
    /// <summary>
    /// Interface for save presets.
    /// </summary>
    public interface IPresetSaver
    {
        /// <summary>
        /// Saves the filter preset to the specified file path.
        /// </summary>
        /// <param name="preset">The filter group.</param>
        /// <param name="presetFolderPath">The path to the preset folder.</param>
        IFiltersGroupDTO SaveToFile(IFiltersGroupDTO preset, string presetFolderPath);

        /// <summary>
        /// Saves the filter preset to the specified folder path with new name.
        /// </summary>
        /// <param name="preset">The filter group.</param>
        /// <param name="presetFolderPath">The path to the preset folder.</param>
        IFiltersGroupDTO SaveToFileWithNewName(IFiltersGroupDTO preset, string presetFolderPath);
    }
}
