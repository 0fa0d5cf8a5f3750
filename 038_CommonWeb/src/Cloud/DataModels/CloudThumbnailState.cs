/*
 * Two thumbnail states; Origin is ordinal 0, so it is the default.
 */
namespace Common.Web.Cloud.DataModels
{
    public enum CloudThumbnailState
    {
        Origin,
        Edit
    }
}
