using System.IO;

namespace Common.Plugin.Helpers
{
    /// <summary>
    /// Names of the external-editor presets copied into the host, marked with one prefix so that
    /// uninstall removes only these copies.
    /// </summary>
    public static class ExternalEditorPresetsHelper
    {
        private const string PresetFilePrefix = "Sydalin - ";

        public static string GetFileNameWithPrefix(string presetPath)
        {
            return PresetFilePrefix + Path.GetFileName(presetPath);
        }

        public static string AddPrefixToTargetPresetFile(string targetPresetPath)
        {
            return Path.Combine(Path.GetDirectoryName(targetPresetPath) ?? string.Empty, GetFileNameWithPrefix(targetPresetPath));
        }
    }
}
