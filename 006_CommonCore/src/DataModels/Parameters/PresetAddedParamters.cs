using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.PresetAdded: the preset as the storage saved it.
    /// </summary>
    public class PresetAddedParamters
    {
        public PresetAddedParamters(IFiltersGroupDTO addedPreset)
        {
            AddedPreset = addedPreset;
        }

        public IFiltersGroupDTO AddedPreset { get; }
    }
}
