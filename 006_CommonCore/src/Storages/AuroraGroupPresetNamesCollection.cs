/*
 * Holds the preset groups in two lists. _data has the built-in groups, some added only when a
 * permission is enabled, plus groups added at run time. _fixedData has four fixed groups. Lookups
 * by name or by id search _data first and then _fixedData, so a _data entry hides a fixed one with
 * the same name or id. New groups get the largest id in _data plus one, and duplicate names are
 * refused. Separate switch tables give each built-in group a folder name and a resource name.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.Storages
{
    public class AuroraGroupPresetNamesCollection : IGroupPresetNamesCollection
    {
        #region Properties

        /// <summary>
        /// Display names of the four fixed groups; they are read only when the constructor builds
        /// _fixedData.
        /// </summary>
        private string _groupNameAll { get; } = "All Aurora HDR Looks";
        private string _groupNameFavorite { get; } = "Favorite";
        private string _groupNameUser { get; } = "User Aurora HDR Looks";
        private string _groupNameMore { get; } = "More Aurora HDR Looks...";


        #endregion

        #region Fields

        /// <summary>
        /// Groups that can grow and shrink through Add and Remove; GetAllGroupPresets keeps the
        /// order in which they were added.
        /// </summary>
        private readonly List<GroupPreset> _data;
        /// <summary>
        /// Fixed groups, filled once in the constructor; no method adds to or removes from this
        /// list afterwards.
        /// </summary>
        private readonly List<GroupPreset> _fixedData;

        #endregion

        #region Constructors

        public AuroraGroupPresetNamesCollection()
        {
            _data = new List<GroupPreset>();
            _fixedData = new List<GroupPreset>();

            // Built-in groups are marked standard, not hidden and not deletable, and take their
            // image from the enum-based resource name. They pass false for the trailing flag,
            // where the fixed groups pass true.
            _data.Add(new GroupPreset(
                (int)AuroraGroupPresets.Essential,
                "Essential",
                true,
                false,
                false,
                GroupConvertToResourceName(AuroraGroupPresets.Essential),
                false));
            _data.Add(new GroupPreset(
                (int)AuroraGroupPresets.Landscape,
                "Landscape",
                true,
                false,
                false,
                GroupConvertToResourceName(AuroraGroupPresets.Landscape),
                false));
            _data.Add(new GroupPreset(
                (int)AuroraGroupPresets.Architecture,
                "Architecture",
                true,
                false,
                false,
                GroupConvertToResourceName(AuroraGroupPresets.Architecture),
                false));
            _data.Add(new GroupPreset(
                (int)AuroraGroupPresets.Dramatic,
                "Dramatic",
                true,
                false,
                false,
                GroupConvertToResourceName(AuroraGroupPresets.Dramatic),
                false));
            _data.Add(new GroupPreset(
                (int)AuroraGroupPresets.Artistic,
                "Artistic",
                true,
                false,
                false,
                GroupConvertToResourceName(AuroraGroupPresets.Artistic),
                false));

            // Permission checks run once, at construction, so a group gated this way appears only
            // in instances created while the permission is enabled.
            if (ApplicationHelper.IsEnabled(Infrastructure.Enums.PermissionEnum.NorlaRioContentInNetwork))
            {
                _data.Add(new GroupPreset(
                (int)AuroraGroupPresets.NorlaRio,
                "Trey Ralneria Looks",
                true,
                false,
                false,
                GroupConvertToResourceName(AuroraGroupPresets.NorlaRio),
                false));
            }
            if (ApplicationHelper.IsEnabled(Infrastructure.Enums.PermissionEnum.AuroraHDR_SergeBribetixLooks))
            {
                _data.Add(new GroupPreset(
                (int)AuroraGroupPresets.SergeBribetix,
                "Serge Bribetix Looks",
                true,
                false,
                false,
                GroupConvertToResourceName(AuroraGroupPresets.SergeBribetix),
                false));
            }

            _data.Add(new GroupPreset(
                (int)AuroraGroupPresets.RandyVan,
                "Randy Van Evdafen Looks",
                true,
                false,
                false,
                GroupConvertToResourceName(AuroraGroupPresets.RandyVan),
                false));

            // Fixed groups use GroupPresets ids and plain resource keys instead of
            // enum-derived resource names.
            _fixedData.Add(new GroupPreset(
                (int)GroupPresets.All,
                _groupNameAll,
                true,
                false,
                false,
                "all", true));
            _fixedData.Add(new GroupPreset(
                (int)GroupPresets.Favorite,
                _groupNameFavorite,
                true,
                false,
                false,
                "favorite", true));
            _fixedData.Add(new GroupPreset(
                (int)GroupPresets.User,
                _groupNameUser,
                true,
                false,
                false,
                "user", true));
            _fixedData.Add(new GroupPreset(
                (int)GroupPresets.More,
                _groupNameMore,
                true,
                false,
                false,
                "more_looks", true));
        }

        /// <summary>
        /// Appends a group as it is, without the id assignment or the duplicate-name check done by
        /// the public Add.
        /// </summary>
        private void Add(GroupPreset group)
        {
            _data.Add(group);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Exact, case-sensitive name match; returns null when neither list has the name.
        /// </summary>
        public GroupPreset GetGroup(string groupName)
        {
            return _data.FirstOrDefault(x => x.Name == groupName) ?? 
                    _fixedData.FirstOrDefault(x => x.Name == groupName);
        }

        public int Add(string groupName, bool isStandartPreset,
            bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup = "")
        {
            // Max looks only at _data, so if the largest id there is 7 the new group gets 8. The
            // id is computed before the duplicate check, and Max throws InvalidOperationException
            // if Remove has emptied _data.
            int newId = _data.Max(x => x.Id) + 1;

            // A name already in _data returns -1 and adds nothing; the names of fixed groups are
            // not checked here.
            if (_data.FirstOrDefault(x => x.Name == groupName) != null)
                return -1;

            // User-added groups pass false for the trailing flag, like the built-in groups.
            _data.Add(new GroupPreset(newId, groupName, isStandartPreset,
                                      isHidden, isCanDelete, pathToImage, false, pathToPresetsGroup));

            return newId;
        }

        public void Remove(GroupPreset group)
        {
            // Matches by Id rather than by reference and searches only _data. Single throws
            // InvalidOperationException when no group, or more than one, has that id.
            var groupToRemove = _data.Single(item => item.Id == group.Id);

            _data.Remove(groupToRemove);
        }

        /// <summary>
        /// Returns the group's name for an id, or null when no group in either list has it.
        /// </summary>
        public string ToString(int value)
        {
            return GetGroupPreset(value)?.Name;
        }

        public GroupPreset GetGroupPreset(int value)
        {
            return _data.FirstOrDefault(x => x.Id == value) ?? 
                    _fixedData.FirstOrDefault(x => x.Id == value);
        }

        public IEnumerable<GroupPreset> GetAllGroupPresets()
        {
            // Returns a new list with the _data entries first and the fixed groups last, so
            // callers can change the list without touching the collection's own lists.
            var res = new List<GroupPreset>(_data);
            res.AddRange(_fixedData);
            return res;
        }

        public Dictionary<int, string> GetMainDirectoryNames()
        {
            var res = new Dictionary<int, string>();

            // Covers every enum value, whether or not its group was added in the constructor, so
            // permission-gated groups still get a folder entry.
            foreach (AuroraGroupPresets group in Enum.GetValues(typeof(AuroraGroupPresets)))
            {
                res.Add((int)group, GroupConvertToFolderName((int)group));
            }
            return res;
        }

        /// <summary>
        /// Folder names differ from display names and resource names; an int with no matching case
        /// maps to an empty string.
        /// </summary>
        private static string GroupConvertToFolderName(int group)
        {
            switch (group)
            {
                case (int)AuroraGroupPresets.Architecture:
                    return "Architecture 2019";
                case (int)AuroraGroupPresets.Artistic:
                    return "Artistic";
                case (int)AuroraGroupPresets.Dramatic:
                    return "Dramatic 2019";
                case (int)AuroraGroupPresets.Essential:
                    return "Essentials";
                case (int)AuroraGroupPresets.Landscape:
                    return "Landscape 2019";
                case (int)AuroraGroupPresets.SergeBribetix:
                    return "Serge Bribetix Looks";
                case (int)AuroraGroupPresets.NorlaRio:
                    return "Trey Ralneria 2019 Vol 1 Looks";
                case (int)AuroraGroupPresets.RandyVan:
                    return "SELLERO_Architecture";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Because Resourses file internaly change all names, for get a correct resource name, use this method.
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        private static string GroupConvertToResourceName(AuroraGroupPresets group)
        {
            // Any enum value without a case falls back to the generic "icon" resource.
            switch (group)
            {
                case AuroraGroupPresets.Architecture:
                    return "aurora_architecture_2019";
                case AuroraGroupPresets.Artistic:
                    return "aurora_artistic";
                case AuroraGroupPresets.Dramatic:
                    return "aurora_dramatic_2019";
                case AuroraGroupPresets.Essential:
                    return "aurora_essentials";
                case AuroraGroupPresets.Landscape:
                    return "aurora_landscape";
                case AuroraGroupPresets.SergeBribetix:
                    return "aurora_serge";
                case AuroraGroupPresets.NorlaRio:
                    return "aurora_trey";
                case AuroraGroupPresets.RandyVan:
                    return "aurora_randy";
                default:
                   return "icon"; 
            }
        }

        #endregion
    }
}
