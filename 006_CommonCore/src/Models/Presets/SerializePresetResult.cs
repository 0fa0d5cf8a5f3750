/*
 * Immutable pair of a serialized preset dictionary and a flag for whether it refers to cached
 * resource files.
 */
using PListNet.Nodes;

namespace Common.Core.Models.Presets
{
    public class SerializePresetResult
    {
        public SerializePresetResult(DictionaryNode preset,bool hasResources)
        {
            HasResources = hasResources;
            Preset = preset;
        }

        public DictionaryNode Preset { get; }
        public bool HasResources { get; }
    }
}
