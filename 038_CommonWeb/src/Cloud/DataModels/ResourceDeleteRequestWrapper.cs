/*
 * Wraps ResourceData; the getter-only property is created on construction, so it is never null.
 */
namespace Common.Web.Cloud.DataModels
{
    public class ResourceDeleteRequestWrapper
    {
        public ResourceData ResourceData { get; } = new ResourceData();
    }
}
