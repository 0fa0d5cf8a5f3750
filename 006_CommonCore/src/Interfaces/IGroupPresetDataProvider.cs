/*
 * Declares a single accessor that hands out the group preset names collection.
 */
namespace Common.Core.Interfaces
{
    public interface IGroupPresetDataProvider
    {
        IGroupPresetNamesCollection GetGroupPresetNamesCollection();
    }
}
