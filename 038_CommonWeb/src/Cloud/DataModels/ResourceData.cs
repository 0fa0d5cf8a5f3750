/*
 * Resource payload that carries only an optional deletion timestamp, null when unset.
 */
namespace Common.Web.Cloud.DataModels
{
    public class ResourceData
    {
        public long? DeletedAt { get; set; }
    }
}
