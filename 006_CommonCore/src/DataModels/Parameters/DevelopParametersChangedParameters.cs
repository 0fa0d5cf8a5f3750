namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.DevelopParametersChanged.
    /// </summary>
    public class DevelopParametersChangedParameters
    {
    }
}
