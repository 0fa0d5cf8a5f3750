namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.FilterAdded.
    /// </summary>
    public class FilterAddedParameters
    {
    }
}
