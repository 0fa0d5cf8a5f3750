namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.FilterRemoved.
    /// </summary>
    public class FilterRemovedParameters
    {
    }
}
