/*
 * Keeps a subclass-supplied list of preset groups and lets callers look up, add and remove groups
 * by name or numeric id. Built-in groups come from the enum TEnumGroups. CreateGroup turns an enum
 * value into a standard, non-hidden, non-deletable group whose id is the enum's integer value and
 * whose name is its description. GetMainDirectoryNames maps the ids of enum groups present in the
 * list to folder names chosen by the subclass.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;

using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Common;

namespace Common.Core.Presets
{
    public abstract class BasePresetGroupNamesCollection<TEnumGroups> : IGroupPresetNamesCollection
        where TEnumGroups : struct, Enum
    {
        protected abstract List<GroupPreset> Data { get; }

        protected abstract string GetFolderName(TEnumGroups groups);

        protected abstract string GetResourceImageName(TEnumGroups groups);

        public virtual GroupPreset GetGroup(string groupName)
        {
            return Data.FirstOrDefault(x => x.Name == groupName);
        }

        /// <summary>
        /// Returns -1 without changing anything when the name already exists (names compare
        /// case-sensitively). Otherwise the new id is the largest id plus one, so ids 0, 1 and 5
        /// give 6. Max throws on an empty list.
        /// </summary>
        public int Add(string groupName, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup = "")
        {
            if (Data.Any(x => x.Name == groupName))
            {
                return -1;
            }

            var id = Data.Max(x => x.Id) + 1;
            var newGroup = new GroupPreset(id, groupName, isStandartPreset, isHidden, isCanDelete, pathToImage, false, pathToPresetsGroup);
            Data.Add(newGroup);
            return id;
        }

        public void Remove(GroupPreset group)
        {
            // Single throws if no group, or more than one group, has this id.
            var item = Data.Single(item => item.Id == group.Id);
            Data.Remove(item);
        }
        
        public virtual GroupPreset GetGroupPreset(int value)
        {
            return Data.FirstOrDefault(x => x.Id == value);
        }

        public virtual IEnumerable<GroupPreset> GetAllGroupPresets()
        {
            return Data;
        }

        public Dictionary<int, string> GetMainDirectoryNames()
        {
            var res = new Dictionary<int, string>();
            // Enum values with no matching group id are skipped, so the result holds only groups
            // present in Data.
            foreach (var group in EnumHelper<TEnumGroups>.GetValues())
            {
                var id = ToInt(group);
                if (Data.Any(x => x.Id == id))
                {
                    res.Add(id, GetFolderName(group));
                }
            }

            return res;
        }

        protected GroupPreset CreateGroup(TEnumGroups groupType)
        {
            var resourcename = GetResourceImageName(groupType);

            var group = new GroupPreset(
                ToInt(groupType),
                groupType.GetDescription(),
                true,
                false,
                false,
                resourcename,
                false,
                "");

           return group;
        }

        private static int ToInt(TEnumGroups group)
        {
            return Convert.ToInt32(group);
        }
    }
}
