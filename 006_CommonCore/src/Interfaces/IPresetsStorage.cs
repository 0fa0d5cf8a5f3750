/*
 * Declares persistence for presets and groups. It covers loading from storage, adding, copying,
 * updating and deleting presets, and per-user order and favourite records keyed by uuid. Favourite
 * state can be set with a flag alone or with a date and an order.
 */
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;

namespace Common.Core.Interfaces
{
    public interface IPresetsStorage
    {
        AddPresetGroupResult AddNewGroup(string fileName);
        /// <summary>
        /// Storage receives an already built preset DTO and an amount, not a document.
        /// </summary>
        IFiltersGroupDTO AddNewPreset(string newPresetName, IFiltersGroupDTO preset, double amount);
        void CopyPreset(IFiltersGroupDTO preset, string newPlacePath);
        void DeleteGroup(GroupPreset group);
        void DeletePreset(IFiltersGroupDTO preset);
        IEnumerable<GroupPreset> GetGroups();
        IFiltersGroupDTO GetPreset(int idPreset);
        IFiltersGroupDTO GetPresetByUuid(string uuid);
        int GetPresetPositionInGroup(string uuid, int idGroup);
        IEnumerable<IFiltersGroupDTO> GetPresetsGroup(int idGroup);
        void LoadPresetsFromStorage();
        void UpdatePresetFavorite(string uuid, bool isFavorite);
        /// <summary>
        /// Reads a preset from a file under a given name and group; UpdatePresetByUuid writes a DTO
        /// back into a group.
        /// </summary>
        IFiltersGroupDTO GetPresetFromFile(string pathToFile, string presetName, int idGroup);
        IFiltersGroupDTO UpdatePresetByUuid(IFiltersGroupDTO preset, int idGroup);
        bool IsUserPresetExist(string presetName);
        /// <summary>
        /// Order and favourite data kept in the settings.
        /// </summary>
        void UpdateUserPresetOrder(string uuid, double order);
        void AddUserPreset(string uuid);
        void RemoveUserPreset(string uuid);
        void UpdatePresetFavoriteOrder(string uuid, double order);
        void UpdatePresetFavorite(string uuid, bool isFavorite, System.DateTime date, double order);
        (string uuid, double order) GetUserPreset(string uuid);
        (string uuid, System.DateTime created, double order) GetIsFavorite(string uuid);
    }

}
