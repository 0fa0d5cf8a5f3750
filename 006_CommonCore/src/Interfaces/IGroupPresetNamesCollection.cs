/*
 * Declares a group preset collection: Add takes a name, three bool flags and two paths and returns
 * an int, and presets are found by int value or by name.
 */
using Common.Core.DataModels;
using System.Collections.Generic;


namespace Common.Core.Interfaces
{
    public interface IGroupPresetNamesCollection
    {
        void Remove(GroupPreset group);

        int Add(string groupName, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup);

        IEnumerable<GroupPreset> GetAllGroupPresets();

        GroupPreset GetGroupPreset(int value);

        Dictionary<int, string> GetMainDirectoryNames();

        GroupPreset GetGroup(string groupName);
    }
}
