/*
 * Looks up description info by FilterType, by ExtensionType or by a filter group name string; all
 * three overloads return IDescriptionInfo.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Plugin;

namespace Common.Infrastructure.Interfaces.Filters
{
    public interface IDescriptionInfoProvider
    {
        IDescriptionInfo GetDescriptionInfo(FilterType filterType);
        IDescriptionInfo GetDescriptionInfo(ExtensionType filterType);
        IDescriptionInfo GetDescriptionInfo(string filterGroupType);
    }
}
