/*
 * Wraps a StateRequest under the State property name.
 */
namespace Common.Web.Cloud.DataModels
{
    public class StateRequestWrapper
    {
        public StateRequest State { get; set; }
    }
}
