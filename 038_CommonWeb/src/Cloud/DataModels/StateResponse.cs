/*
 * Result of saving a state, with its Id and UpdatedAt timestamp.
 */
namespace Common.Web.Cloud.DataModels
{
    public class StateResponse
    {
        public string Id { get; set; }
        public long UpdatedAt { get; set; }
    }
}
