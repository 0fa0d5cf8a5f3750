/*
 * Wraps a ResourcePresignRequest under the ResourceData property name.
 */
namespace Common.Web.Cloud.DataModels
{
    public class ResourcePresignRequestWrapper
    {
        public ResourcePresignRequest ResourceData { get; set; }
    }
}
