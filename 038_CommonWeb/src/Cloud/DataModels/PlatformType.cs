/*
 * Client platforms; None is ordinal 0, so it is the default value.
 */
namespace Common.Web.Cloud.DataModels
{
    public enum PlatformType
    {
        None,
        Android,
        iOS,
        MacOS,
        Win
    }
}
