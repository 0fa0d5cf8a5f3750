namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.FilterUpdated.
    /// </summary>
    public class FilterUpdatedParameters
    {
    }
}
