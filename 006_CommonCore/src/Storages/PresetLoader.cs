/*
 * Opens the given file read-only, parses it as a property list and returns its root as a
 * dictionary node, or null when the root is another node type.
 */
using Common.Core.Interfaces.Presets;
using PListNet;
using PListNet.Nodes;
using System.IO;

namespace Common.Core.Storages
{
    public class PresetLoader : IPresetLoader
    {
        public DictionaryNode LoadPreset(string pathToPreset)
        {
            using (var fileStream = System.IO.File.Open(pathToPreset, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
                return PList.Load(fileStream) as DictionaryNode;
            }
        }
    }
}
