using Common.Infrastructure.Enums;

namespace Common.PresetsList.Models
{
    /// <summary>
    /// Ids of the built-in groups the list treats specially: the user's own looks (the id user
    /// presets are saved under) and the favourites.
    /// </summary>
    public static class DefaultGroup
    {
        public const int NO_CATEGORY_ID = (int)SydalinGroupPresets.User;

        public const int FAVORITES_ID = (int)SydalinGroupPresets.Favorite;
    }
}
