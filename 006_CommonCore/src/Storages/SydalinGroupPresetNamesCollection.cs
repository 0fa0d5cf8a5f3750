/*
 * Holds the list of look groups that other code queries by name or id. Content groups live in
 * _data: seven built-in groups, four more when both application flags are set, and any added
 * through Add. Navigation groups live in _fixedData: All, Favorite, More, and User when the
 * user-presets permission is on. Lookups check _data first and then _fixedData. InitData rebuilds
 * both lists from scratch at construction and again on every licence change, which discards groups
 * added through Add.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Web.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;

namespace Common.Core.Storages
{
    public class SydalinGroupPresetNamesCollection : IGroupPresetNamesCollection
    {
        /// <summary>
        /// Content groups; Add takes its next id from these and checks names only against this
        /// list.
        /// </summary>
        protected List<GroupPreset> _data;
        /// <summary>
        /// Navigation groups built with an extra true argument; Add and Remove never change this
        /// list.
        /// </summary>
        protected List<GroupPreset> _fixedData;

        /// <summary>
        /// GetGroup matches names exactly and case-sensitively, so callers must pass these strings
        /// as written.
        /// </summary>
        protected string _groupNameAll => "All Sydalin Looks";
        protected string _groupNameFavorite => "Favorite";
        protected string _groupNameUser => "User Sydalin Looks";
        protected string _groupNameMore => "Get More Sydalin Looks...";


        public SydalinGroupPresetNamesCollection()
        {
            InitData();
        }

        /// <summary>
        /// Assigns new lists instead of clearing the old ones, so any list handed out earlier by
        /// GetAllGroupPresets keeps its old contents.
        /// </summary>
        protected virtual void InitData()
        {
            _data = new List<GroupPreset>();
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Essentials, "Essentials", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Essentials)));
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Street, "Street", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Street)));
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Landscape, "Landscape", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Landscape)));
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Portrait, "Portrait", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Portrait)));
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Lifestyle, "Lifestyle", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Lifestyle)));
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Dramatic, "Dramatic", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Dramatic)));
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Aerial, "Aerial", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Aerial)));

            if (ApplicationHelper.IsSydalin && ApplicationHelper.IsExpress)
            {
                _data.Add(new GroupPreset((int)SydalinGroupPresets.AnalogStyle, "Analog Style", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.AnalogStyle)));
                // Shares the name "Lifestyle" with the earlier group, so GetGroup("Lifestyle")
                // returns the earlier one.
                _data.Add(new GroupPreset((int)SydalinGroupPresets.SydalinSixsLifestyle, "Lifestyle", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.SydalinSixsLifestyle)));
                _data.Add(new GroupPreset((int)SydalinGroupPresets.AccentAi, "Accent – AI", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.AccentAi)));
                _data.Add(new GroupPreset((int)SydalinGroupPresets.BWBasic, "B&W Basic", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.BWBasic)));
            }

            _fixedData = new List<GroupPreset>();

            _fixedData.Add(new GroupPreset((int)SydalinGroupPresets.All, _groupNameAll, true, false, false, "all", true));
            _fixedData.Add(new GroupPreset((int)SydalinGroupPresets.Favorite, _groupNameFavorite, true, false, false, "favorite", true));
            // The permission is read at the moment InitData runs, so the User group's presence
            // follows the most recent rebuild.
            if (ApplicationHelper.IsEnabled(PermissionEnum.LoadUserPresets))
            {
                _fixedData.Add(new GroupPreset((int)SydalinGroupPresets.User, _groupNameUser, true, false, false, "user", true));
            }
            _fixedData.Add(new GroupPreset((int)SydalinGroupPresets.MoreSydalinLooks, _groupNameMore, true, false, false, "more_sydalin_looks", true));
        }

        /// <summary>
        /// The user group is listed only for a member: the groups are made again whenever the
        /// licence state changes (the looks storage then adds the packs' groups again).
        /// </summary>
        [InjectionMethod]
        public void ReloadOnLicenseChange(ILicenseChecker licenseChecker)
        {
            // Subscribes InitData directly, so each licence change replaces both lists and drops
            // groups added through Add.
            licenseChecker.LicenseStateChanged += InitData;
        }

        /// <summary>
        /// Appends without the duplicate-name check or id assignment that the public Add performs.
        /// </summary>
        private void Add(GroupPreset group)
        {
            _data.Add(group);
        }

        public GroupPreset GetGroup(string groupName)
        {
            // Returns null when neither list has the exact name.
            return _data.FirstOrDefault(x => x.Name == groupName) ?? _fixedData.FirstOrDefault(x => x.Name == groupName);
        }

        public int Add(string groupName, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup = "")
        {
            // The next id is the highest id in _data plus one; for example, if the highest is 12,
            // the new group gets 13. After InitData, _data is never empty, so Max does not throw.
            // A name already in _data returns -1 and nothing is added.
            int newId = _data.Max(x => x.Id)+1;

            if (_data.FirstOrDefault(x => x.Name == groupName) != null)
                return -1;

            _data.Add(new GroupPreset(newId, groupName, isStandartPreset, isHidden, isCanDelete, pathToImage, false, pathToPresetsGroup));
            return newId;
        }

        public void Remove(GroupPreset group)
        {
            // Matches by Id, not by reference. Single throws when no group in _data, or more than
            // one, has that Id, so fixed groups cannot be removed here.
            var targetRemove = _data.Single(item => item.Id == group.Id);
            _data.Remove(targetRemove);
        }

        public string ToString(int value)
        {
            // An id found in neither list makes GetGroupPreset return null, and reading Name then
            // throws.
            return GetGroupPreset(value).Name;
        }

        public GroupPreset GetGroupPreset(int value)
        {
            return _data.FirstOrDefault(x => x.Id == value)
                ?? _fixedData.FirstOrDefault(x => x.Id == value);

        }

        public IEnumerable<GroupPreset> GetAllGroupPresets()
        {
            // Builds a new list with content groups first and navigation groups after, so adding
            // to or removing from the result leaves the stored lists unchanged.
            var res = new List<GroupPreset>(_data);
            res.AddRange(_fixedData);

            return res;
        }

        public Dictionary<int, string> GetMainDirectoryNames()
        {
            var res = new Dictionary<int, string>();

            // Walks the enum values and keeps only ids present in _data. Groups added at runtime
            // with ids outside the enum, and all navigation groups, are left out.
            foreach(SydalinGroupPresets group in Enum.GetValues(typeof(SydalinGroupPresets)))
            {
                if (_data.FirstOrDefault(x => x.Id == (int)group) != null)
                {
                    res.Add((int)group, GroupConvertToFolderName((int)group));
                }
            }

            return res;
        }

        /// <summary>
        /// Unmapped ids give an empty string. Both lifestyle groups map to the same "Lifestyle"
        /// folder. Corporate, Professional, Creative, BW_FilmEmulation and Analog are not created
        /// by this InitData, so they reach GetMainDirectoryNames only if an override adds them to
        /// _data.
        /// </summary>
        protected string GroupConvertToFolderName(int group)
        {
            switch ((SydalinGroupPresets)group)
            {
                case SydalinGroupPresets.Essentials: return "Essentials";
                case SydalinGroupPresets.Dramatic: return "Dramatic";
                    case SydalinGroupPresets.Landscape: return "Landscape";
                case SydalinGroupPresets.Portrait: return "Portrait";
                case SydalinGroupPresets.Street: return "Street";
                case SydalinGroupPresets.Lifestyle: return "Lifestyle";
                case SydalinGroupPresets.Aerial: return "Aerial";

                case SydalinGroupPresets.AnalogStyle: return "Analog Style";
                case SydalinGroupPresets.AccentAi: return "Accent – AI";
                case SydalinGroupPresets.SydalinSixsLifestyle: return "Lifestyle";
                case SydalinGroupPresets.Corporate: return "Corporate";
                case SydalinGroupPresets.BWBasic: return "B&W Basic";

                case SydalinGroupPresets.Professional: return "Professional";
                case SydalinGroupPresets.Creative: return "Creative";
                case SydalinGroupPresets.BW_FilmEmulation: return "B&W Film Emulation";
                case SydalinGroupPresets.Analog: return "Analog";

                default: return string.Empty;
            }
        }

        /// <summary>
        /// Virtual so a subclass's InitData can map its own groups; unmapped groups fall back to
        /// "icon".
        /// </summary>
        protected virtual string GroupConvertToResourceName(SydalinGroupPresets group)
        {
            switch ((SydalinGroupPresets)group)
            {
                case SydalinGroupPresets.Essentials: return "sydalin_basic";
                case SydalinGroupPresets.Dramatic: return "sydalin_dramatic";
                case SydalinGroupPresets.Landscape: return "sydalin_outdoor";
                case SydalinGroupPresets.Portrait: return "sydalin_portrait";
                case SydalinGroupPresets.Street: return "sydalin_street";
                case SydalinGroupPresets.Lifestyle: return "sydalin_travel";
                case SydalinGroupPresets.Aerial: return "aerial_inspired_by_dji";

                case SydalinGroupPresets.AnalogStyle: return "analog_style";
                case SydalinGroupPresets.Corporate: return "corporate";
                case SydalinGroupPresets.AccentAi: return "accent_ai";
                case SydalinGroupPresets.SydalinSixsLifestyle: return "the_life_style";
                case SydalinGroupPresets.BWBasic: return "bwbasic";

                default: return "icon";
            }
        }
    }
}
