/*
 * Supplies the preset groups and their presets for the batch preset picker, reading from the
 * injected storage.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Linq;
using Unity;

namespace Common.BatchProcessing.Models.Settings
{
    public class PresetsModel
    {
        private readonly IPresetsStorage _presetsStorage;

        [InjectionConstructor]
        public PresetsModel(IPresetsStorage presetsStorage)
        {
            _presetsStorage = presetsStorage.OrThrowIfNull(nameof(presetsStorage));
        }

        /// <summary>
        /// The list is built in a fixed order: a synthetic "None" group with id 0 first, then every
        /// stored group with an id above 4. Group 2 comes last, and only when it holds at least one
        /// preset. Groups 1, 3 and 4 never appear. The stored groups are fetched once and
        /// enumerated up to three times.
        /// </summary>
        public IEnumerable<GroupPreset> GetPresetGroups()
        {
            List<GroupPreset> res = new List<GroupPreset>();

            IEnumerable<GroupPreset> groups = _presetsStorage.GetGroups();

            res.Add(new GroupPreset(0, "None", false, false, false, "none", true));

            res.AddRange(groups.Where(g => g.Id > 4));

            if (groups.Any(g => g.Id == 2) && _presetsStorage.GetPresetsGroup(2).Any())
            {
                res.Add(groups.FirstOrDefault(g => g.Id == 2));
            }

            return res;
        }

        public IEnumerable<IFiltersGroupDTO> GetPresetsGroup(int idGroup)
        {
            return _presetsStorage.GetPresetsGroup(idGroup);
        }
    }
}
