/*
 * Wraps StateData; the getter-only property is created on construction, so it is never null.
 */
namespace Common.Web.Cloud.DataModels
{
    public class StateDeleteRequestWrapper
    {
        public StateData StateData { get; } = new StateData();
    }
}
