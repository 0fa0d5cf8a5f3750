/*
 * Preset sort choices that mix orderings, directions and a Separator value, numbered 0 to 5.
 */
namespace Common.Infrastructure.Enums;

public enum PresetSortTypeEnum
{
    CustomOrder, RecentlyAdded, PresetName, Ascending, Descending, Separator
}
