/*
 * Preset collection kinds; Purchased is 0 and therefore the default, and Legacy is last at 5.
 */
namespace Common.Infrastructure.Enums
{
    public enum PresetCollectionType 
    {
        Purchased, XMembership, Favorite, FavoriteTemplates, UserTemplates, Legacy
    }
}
