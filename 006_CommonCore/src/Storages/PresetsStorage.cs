/*
 * Keeps user and favorite preset bookkeeping in ICommonSettings, keyed by uuid, and holds preset
 * DTOs in memory in two concurrent dictionaries. The public methods forward straight to the
 * settings. Setting a favorite flag adds an entry with a date and order, while clearing it deletes
 * the entry. The Get methods take the first settings entry whose uuid matches. The dictionaries
 * are filled by Add, which sends group 2 to the user map and every other group to the standard
 * map.
 */
using System.Collections.Concurrent;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics.Loggers;
using Common.Settings;

namespace Common.Core.Storages
{
    public class PresetsStorage : IPresetsStorage
    {
        /// <summary>
        /// Keyed by the preset id passed to Add.
        /// </summary>
        private readonly ConcurrentDictionary<int, IFiltersGroupDTO> _standardPresets;
        /// <summary>
        /// Keyed by the DTO's own ID, not by the id passed to Add.
        /// </summary>
        private readonly ConcurrentDictionary<uint, IFiltersGroupDTO> _userPresets;
        private readonly ICommonSettings _commonSettings;

        public PresetsStorage(ICommonSettings commonSettings)
        {
            _commonSettings = commonSettings;
            _standardPresets = new ConcurrentDictionary<int, IFiltersGroupDTO>();
            _userPresets = new ConcurrentDictionary<uint, IFiltersGroupDTO>();
        }

        public void UpdateUserPresetOrder(string uuid, double order)
        {
            _commonSettings.UpdateUserPresetOrder(uuid, order);
        }

        public void AddUserPreset(string uuid)
        {
            // A newly added user preset always starts with order 0.
            _commonSettings.AddUserPreset(uuid, 0d);
        }

        public void RemoveUserPreset(string uuid)
        {
            _commonSettings.DeleteUserPreset(uuid);
        }

        public void UpdatePresetFavoriteOrder(string uuid, double order)
        {
            _commonSettings.UpdateFavoritePresetOrder(uuid, order);
        }

        /// <summary>
        /// When isFavorite is false, date and order are ignored and the entry is simply deleted.
        /// </summary>
        public void UpdatePresetFavorite(string uuid, bool isFavorite, DateTime date, double order)
        {
            if (isFavorite)
            {
                _commonSettings.AddFavoritePreset(uuid, date, order);
            }
            else
            {
                _commonSettings.DeleteFavoritePreset(uuid);
            }
        }

        public void UpdatePresetCollectionFavoriteOrder(string uuid, double order)
        {
            _commonSettings.UpdatePresetCollectionFavoriteOrder(uuid, order);
        }

        public void UpdatePresetCollectionFavorite(string uuid, bool isFavorite, DateTime date, double order)
        {
            if (isFavorite)
            {
                _commonSettings.AddFavoritePresetCollection(uuid, date, order);
            }
            else
            {
                _commonSettings.DeleteFavoritePresetCollection(uuid);
            }
        }

        public (string uuid, double order) GetUserPreset(string uuid)
        {
            var list = _commonSettings.GetUserPresets();
            // If no uuid matches, the result is the default tuple: null uuid and order 0.
            return list.FirstOrDefault(x => x.uuid == uuid);
        }

        public (string uuid, DateTime created, double order) GetIsFavorite(string uuid)
        {
            var list = _commonSettings.GetFavoritePresets();
            // If no uuid matches, the result is the default tuple: null uuid, DateTime.MinValue
            // and order 0.
            return list.FirstOrDefault(x => x.uuid == uuid);
        }

        public (string uuid, DateTime created, double order) GetIsFavoriteCollection(string uuid)
        {
            var list = _commonSettings.GetFavoritePresetCollections();
            return list.FirstOrDefault(x => x.uuid == uuid);
        }

        private void Add(int idPreset, IFiltersGroupDTO data)
        {
            try
            {
                // Group 2 marks a user preset. Any other IdGroup goes to the standard map.
                if (data.IdGroup == 2)
                {
                    // TryAdd leaves an existing entry in place, so a duplicate key keeps the first
                    // DTO added.
                    _userPresets.TryAdd(data.ID, data);
                }
                else
                {
                    _standardPresets.TryAdd(idPreset, data);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private IFiltersGroupDTO GetValue(int idPreset)
        {
            _standardPresets.TryGetValue(idPreset, out var preset);
            // Returns the result of Clone for a stored preset, and null when the id is absent.
            if (preset != null)
            {
                return preset.Clone();
            }
            return null;
        }

        internal IFiltersGroupDTO UpdatePresetByUuid(IFiltersGroupDTO preset, int idGroup)
        {
            // Returns null when preset is null or when no stored key is found for it.
            if (preset != null)
            {
                var res = preset;
                // When no user preset has this Uuid, FirstOrDefault yields the default pair with
                // key 0, and the ContainsKey check below decides whether anything is written.
                var pair = _userPresets.FirstOrDefault(pair => pair.Value.Uuid == preset.Uuid);
                if (_userPresets.ContainsKey(pair.Key))
                {
                    // Replaces the value under the existing key rather than under preset.ID, so
                    // the dictionary key stays as first stored.
                    _userPresets[pair.Key] = res;
                    return _userPresets[pair.Key].Clone();
                }
            }
            return null;
        }
    }
}
