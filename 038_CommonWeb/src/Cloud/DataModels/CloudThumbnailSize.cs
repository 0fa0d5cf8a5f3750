/*
 * Two thumbnail sizes; Small is ordinal 0, so it is the default.
 */
namespace Common.Web.Cloud.DataModels
{
    public enum CloudThumbnailSize
    {
        Small,
        Large
    }
}
