/*
 * An empty class; an instance of it has no data to read.
 */
namespace Common.Web.Cloud.DataModels
{
    public class PortfolioAlbum
    {
    }
}
