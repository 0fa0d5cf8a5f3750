/*
 * Builds a filter group from a plist root node, a path, a preset name and a group ID.
 */
using Common.Core.Interfaces.Filters;
using PListNet.Nodes;

namespace Common.Core.Interfaces.Presets
{
    public interface IPresetDeserializer
    {
        IFiltersGroupDTO GetPreset(DictionaryNode rootNode, string path, string presetName, int idGroup);
    }
}
