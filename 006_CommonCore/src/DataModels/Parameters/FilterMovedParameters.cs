namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.FilterMoved.
    /// </summary>
    public class FilterMovedParameters
    {
    }
}
