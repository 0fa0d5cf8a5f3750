namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.FiltersGroupChanged.
    /// </summary>
    public class FiltersGroupChangedParameters
    {
    }
}
