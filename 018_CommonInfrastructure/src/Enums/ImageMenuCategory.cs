/*
 * Categories of the image menu, from Calendar at 0 to Recent at 4.
 */
namespace Common.Infrastructure.Enums;

public enum ImageMenuCategory
{
    Calendar,
    Collection,
    Folder,
    SmartFilter,
    Recent
}
