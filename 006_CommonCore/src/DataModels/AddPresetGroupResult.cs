using Common.Core.Enums;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Result of adding a preset group: the group's id (-1 when none) and how many presets went in.
    /// </summary>
    public class AddPresetGroupResult
    {
        public AddPresetGroupResult(int groupID, AddPresetsResultEnum addPresetsResult)
        {
            GroupID = groupID;
            AddPresetsResult = addPresetsResult;
        }

        public int GroupID { get; }
        public AddPresetsResultEnum AddPresetsResult { get; }
    }
}
