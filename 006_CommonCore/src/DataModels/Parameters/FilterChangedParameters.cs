namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.FilterChanged.
    /// </summary>
    public class FilterChangedParameters
    {
    }
}
