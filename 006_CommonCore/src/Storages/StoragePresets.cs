/*
 * Keeps loaded looks in two dictionaries and builds a sorted group list from them on every query.
 * Standard looks are keyed by the id the caller passes to Add, and user looks by their own ID.
 * Methods that hand out presets return clones, so callers cannot change stored entries. Only
 * favorite updates and UpdatePresetByUuid write back. Favorite state is mirrored into the common
 * settings: UpdatePresetFavorite records it, and LoadFavoriteFromSettings restores it onto presets
 * already added.
 */
using System;
using System.Collections.Generic;
using Common.Core.Interfaces.Filters;
using System.Linq;
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Settings;

namespace Common.Core.Storages
{
    internal class StoragePresets
    {
        /// <summary>
        /// The key is the id given to Add and need not equal the preset's ID, so removal searches
        /// values by ID rather than by key.
        /// </summary>
        private readonly Dictionary<int, IFiltersGroupDTO> _standardPresets;
        /// <summary>
        /// Keyed by each preset's own ID, so adding two user presets with the same ID throws.
        /// </summary>
        private readonly Dictionary<UInt32, IFiltersGroupDTO> _userPresets;

        private readonly ICommonSettings _commonSettings;

        public StoragePresets(ICommonSettings commonSettings)
        {
            _commonSettings = commonSettings;

            _standardPresets = new Dictionary<int, IFiltersGroupDTO>();
            _userPresets = new Dictionary<UInt32, IFiltersGroupDTO>();
        }

        /// <summary>
        /// Every look goes, before they are read again.
        /// </summary>
        internal void Clear()
        {
            _standardPresets.Clear();
            _userPresets.Clear();
        }

        /// <summary>
        /// Iterates a cloned list, which is a separate copy, so removing entries from the
        /// dictionary inside the loop is allowed. Each clone removes the first standard entry with
        /// the same ID.
        /// </summary>
        internal void RemovePresetsByGroup(int groupId)
        {
            var list = GetPresetsGroup(groupId);

            foreach (var preset in list)
            {
                if (_standardPresets.Any(x => x.Value.ID == preset.ID))
                {
                    var standardPreset = _standardPresets.FirstOrDefault(x => x.Value.ID == preset.ID);
                    _standardPresets.Remove(standardPreset.Key);
                }
            }
        }

        /// <summary>
        /// Touches only the user dictionary and matches by ID, so passing a clone removes the
        /// stored original. A standard preset or an unknown ID changes nothing.
        /// </summary>
        internal void RemovePreset(IFiltersGroupDTO preset)
        {
            if (_userPresets.Any(x => x.Value.ID == preset.ID))
            {
                var userPreset = _userPresets.FirstOrDefault(x => x.Value.ID == preset.ID);
                _userPresets.Remove(userPreset.Key);
            }
        }

        /// <summary>
        /// Presets whose IdGroup is the user group are keyed by their own ID and idPreset is
        /// ignored; all others are keyed by idPreset.
        /// </summary>
        internal void Add(int idPreset, IFiltersGroupDTO data)
        {
            if (data.IdGroup == (int)SydalinGroupPresets.User)
            {
                _userPresets.Add(data.ID, data);
            }
            else
            {
                _standardPresets.Add(idPreset, data);
            }
        }

        /// <summary>
        /// Reads only the standard dictionary, by the key given to Add. User presets and missing
        /// keys give null.
        /// </summary>
        internal IFiltersGroupDTO GetValue(int idPreset)
        {
            _standardPresets.TryGetValue(idPreset, out IFiltersGroupDTO preset);
            return preset?.Clone();
        }

        /// <summary>
        /// Indexes into the same sorted list that GetPresetsGroup clones, so the position matches
        /// that order. The result is -1 when the uuid is not in the group.
        /// </summary>
        internal int GetPresetPositionInGroup(string uuid, int idGroup)
        {
            var listGroup = GetStoragePresetsGroup(idGroup);

            var positionObj = listGroup?.Find(x => x.Uuid == uuid);
            if (positionObj == null)
            {
                return -1;
            }
            return listGroup.IndexOf(positionObj);
        }

        internal IFiltersGroupDTO GetPreset(string uuid)
        {
            var result = GetStoragePresetsGroup((int)SydalinGroupPresets.All).FirstOrDefault(x => x.Uuid == uuid);
            return result?.Clone();
        }

        /// <summary>
        /// Names are compared ordinally, ignoring case, so "Warm" and "WARM" count as the same user
        /// look.
        /// </summary>
        internal bool IsUserPresetExist(string name)
        {
            var list = GetStoragePresetsGroup((int)SydalinGroupPresets.User);
            var result = list.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            return result != null;
        }

        internal IEnumerable<IFiltersGroupDTO> GetPresetsGroup(int idGroup)
        {
            var sourceList = GetStoragePresetsGroup(idGroup);

            return ClonePresetList(sourceList);
        }

        /// <summary>
        /// The list holds the stored instances, not clones, so setting IsFavorite changes the kept
        /// preset. The settings then record or drop the uuid so it can be restored later.
        /// </summary>
        internal void UpdatePresetFavorite(string uuid, bool isFavorite)
        {
            var preset = GetStoragePresetsGroup((int)SydalinGroupPresets.All).Find(x => x.Uuid == uuid);

            if (preset == null)
            {
                return;
            }
            preset.IsFavorite = isFavorite;
            if (isFavorite)
            {
                _commonSettings.AddFavoritePreset(preset.Uuid);
            }
            else
            {
                _commonSettings.DeleteFavoritePreset(preset.Uuid);
            }
        }

        /// <summary>
        /// Takes the first user entry with a matching Uuid; ContainsKey on its key guards the swap.
        /// The given object itself is then stored and a clone of it returned. Standard looks are
        /// never replaced, and a null preset gives null.
        /// </summary>
        internal IFiltersGroupDTO UpdatePresetByUuid(IFiltersGroupDTO preset, int idGroup)
        {
            if (preset != null)
            {
                var updatedPreset = preset;
                var pair = _userPresets.FirstOrDefault(pair => pair.Value.Uuid == preset.Uuid);
                if (_userPresets.ContainsKey(pair.Key))
                {
                    _userPresets[pair.Key] = updatedPreset;
                    return _userPresets[pair.Key].Clone();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a new list of the stored presets themselves. The All group is sorted by name
        /// only, and every other group by priority and then name. Any id without its own case
        /// selects the standard presets whose IdGroup equals it.
        /// </summary>
        private List<IFiltersGroupDTO> GetStoragePresetsGroup(int idGroup)
        {
            var result = new List<IFiltersGroupDTO>();

            switch (idGroup)
            {
                case (int)SydalinGroupPresets.All:
                    result.AddRange(GetStandardPresets());
                    result.AddRange(GetUserPresets());
                    result = SortList(idGroup, result, false);
                    break;
                case (int)SydalinGroupPresets.User:
                    result.AddRange(GetUserPresets());
                    result = SortList(idGroup, result);
                    break;
                case (int)SydalinGroupPresets.Favorite:
                    result.AddRange(GetStandardPresets(x => x.IsFavorite));
                    result.AddRange(GetUserPresets(x => x.IsFavorite));
                    result = SortList(idGroup, result);
                    break;
                default:
                    result.AddRange(GetStandardPresets(x => x.IdGroup == idGroup));
                    result = SortList(idGroup, result);
                    break;
            }

            return result;
        }

        /// <summary>
        /// The later OrderBy becomes the main key, and because it is stable it keeps name order
        /// within equal priorities. Example: with B at priority 2, C at 1 and A at 1, groups above
        /// Aerial give A, C, B and the others give B, A, C.
        /// </summary>
        private List<IFiltersGroupDTO> SortList(int idGroup, List<IFiltersGroupDTO> list, bool sortByPriority = true)
        {
            if (sortByPriority)
            {
                if (idGroup > (int)SydalinGroupPresets.Aerial)
                {
                    return list.OrderBy(y => y.Name)
                        .OrderBy(x => x.Priority).ToList();
                }

                return list.OrderBy(y => y.Name)
                        .OrderByDescending(x => x.Priority).ToList();
            }

            return list.OrderBy(y => y.Name).ToList();
        }

        private IEnumerable<IFiltersGroupDTO> ClonePresetList(List<IFiltersGroupDTO> presetList)
        {
            var listResult = new List<IFiltersGroupDTO>();

            presetList.ForEach(x =>
            {
                listResult.Add(x.Clone());
            });

            return listResult;
        }

        /// <summary>
        /// A null predicate becomes one that accepts everything, so calling without an argument
        /// returns every user preset.
        /// </summary>
        private List<IFiltersGroupDTO> GetUserPresets(Func<IFiltersGroupDTO, bool> predicate = null)
        {
            if(predicate == null)
            {
                predicate = DefaultPredicate;
            }

            return _userPresets.Select(item => item.Value)
                .Where(predicate)                
                .ToList();
        }

        private List<IFiltersGroupDTO> GetStandardPresets(Func<IFiltersGroupDTO, bool> predicate = null)
        {
            if(predicate == null)
            {
                predicate = DefaultPredicate;
            }
            return _standardPresets.Select(item => item.Value)
                .Where(predicate)               
                .ToList();
        }

        /// <summary>
        /// Only presets already added can be marked, so this must run after loading. Uuids with no
        /// matching preset are skipped, and no flag is ever cleared here.
        /// </summary>
        internal void LoadFavoriteFromSettings()
        {
            var favorites = _commonSettings.GetFavoritePresets();
            var allPresets = GetStoragePresetsGroup((int)SydalinGroupPresets.All);
            favorites.ToList().ForEach(x => 
            {
                var preset = allPresets.FirstOrDefault(y => y.Uuid == x.uuid);
                if(preset != null)
                {
                    preset.IsFavorite = true;
                }
            });
        }

        private static bool DefaultPredicate(IFiltersGroupDTO a)
        {
            return true;
        }
    }
}
