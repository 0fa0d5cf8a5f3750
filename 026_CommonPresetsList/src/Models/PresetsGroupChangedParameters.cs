using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.Enums;

namespace Common.PresetsList.Models
{
    /// <summary>
    /// Tells the list which group to show after the groups changed, the groups now present, and,
    /// after an import, the imported file and how well its looks fit.
    /// </summary>
    public class PresetsGroupChangedParameters
    {
        public PresetsGroupChangedParameters(int selectedGroupId, AddPresetsResultEnum addPresetsResult, IEnumerable<GroupPreset> groupPresets, string filePath)
        {
            SelectedGroupId = selectedGroupId;
            AddPresetsResult = addPresetsResult;
            GroupPresets = groupPresets;
            FilePath = filePath;
        }

        public int SelectedGroupId { get; }

        public AddPresetsResultEnum AddPresetsResult { get; }

        public IEnumerable<GroupPreset> GroupPresets { get; }

        public string FilePath { get; }
    }
}
