/*
 * Defines the preset groups for this collection. There are seven localizable groups, each with a
 * display name and a resource name, and a list of fixed groups whose names are kept out of
 * localization. The constructor calls InitData after the base constructor, which replaces _data
 * and _fixedData with new lists. GroupConvertToResourceName supplies the resource name for each
 * localizable group.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using System.Collections.Generic;

namespace Common.Core.Storages
{
    public class SydalinFlexGroupPresetNamesCollection : SydalinGroupPresetNamesCollection
    {
        public SydalinFlexGroupPresetNamesCollection() : base()
        {
            InitData();
        }


        protected override void InitData()
        {
            // Each entry takes the group enum value cast to int, its display name and its resource
            // name. The list order is the order in which the groups were added.
            _data = new List<GroupPreset>();
            // запятые здесь менять нельзя инчае поменяються в локализованных имен
            // Professional
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Professional, "Professional", true, false,
                                      false, GroupConvertToResourceName(SydalinGroupPresets.Professional), false));
            // Portrait
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Portrait, "Portrait", true, false, false,
                                      GroupConvertToResourceName(SydalinGroupPresets.Portrait), false));
            // Landscape
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Landscape, "Landscape", true, false, false,
                                      GroupConvertToResourceName(SydalinGroupPresets.Landscape), false));
            // Creative
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Creative, "Creative", true, false,
                                      false, GroupConvertToResourceName(SydalinGroupPresets.Creative), false));
            // Aerial
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Aerial, "Aerial", true, false, false,
                                      GroupConvertToResourceName(SydalinGroupPresets.Aerial), false));
            // BWFilmEmulation
            _data.Add(new GroupPreset((int)SydalinGroupPresets.BWFilmEmulation, "B&W Film Emulation", true, false,
                                      false, GroupConvertToResourceName(SydalinGroupPresets.BWFilmEmulation), false));
            // Analog
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Analog, "Analog", true, false,
                                      false, GroupConvertToResourceName(SydalinGroupPresets.Analog), false));

            //Fix. Нужно для прерывания локализации у этих групп
            _fixedData = new List<GroupPreset>();
            // The fixed groups take their names from the base class fields and have literal
            // resource names, not names from GroupConvertToResourceName.
            _fixedData.Add(new GroupPreset((int)SydalinGroupPresets.All, _groupNameAll, true, false, false, "all", true));
            _fixedData.Add(new GroupPreset((int)SydalinGroupPresets.Favorite, _groupNameFavorite, true, false, false, "favorite", true));
            // The permission is checked once, when InitData runs, so the User group is present
            // only if saving user workspaces is allowed at that moment.
            if (ApplicationHelper.IsEnabled(PermissionEnum.PP18SAVEUSERWORKSPACE))
                _fixedData.Add(new GroupPreset((int)SydalinGroupPresets.User, _groupNameUser, true, false, false, "user", true));
            
            // More is added last, after the optional User group.
            _fixedData.Add(new GroupPreset((int)SydalinGroupPresets.More, _groupNameMore, true, false, false, "more_sydalin_looks", true));
        }

        /// <summary>
        /// Returns the resource name for each of the seven localizable groups. Any other group, for
        /// example All or Favorite, falls back to "icon".
        /// </summary>
        protected override string GroupConvertToResourceName(SydalinGroupPresets group)
        {
            switch (group)
            {
                case SydalinGroupPresets.Professional:
                    return "professional";
                case SydalinGroupPresets.Portrait:
                    return "sydalin_portrait";
                case SydalinGroupPresets.Landscape:
                    return "sydalin_outdoor";
                case SydalinGroupPresets.Creative:
                    return "creative";
                case SydalinGroupPresets.Aerial:
                    return "aerial";
                case SydalinGroupPresets.BWFilmEmulation:
                    return "BWFilmEmulation";
                case SydalinGroupPresets.Analog:
                    return "analog";
            }
            return "icon";
        }
    }
}
