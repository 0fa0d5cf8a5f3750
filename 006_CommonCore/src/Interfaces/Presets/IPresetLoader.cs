/*
 * Loads the preset at a path into a plist dictionary.
 */
using PListNet.Nodes;

namespace Common.Core.Interfaces.Presets
{
    public interface IPresetLoader
    {
        DictionaryNode LoadPreset(string pathToPreset);
    }
}
