/*
 * An empty class with no members, so instances carry no data.
 */
namespace Common.Web.Cloud.DataModels
{
    public class AlbumRequestWrapper
    {
    }
}
