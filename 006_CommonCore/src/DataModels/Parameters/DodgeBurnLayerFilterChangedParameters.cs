namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.DodgeBurnLayerFilterChanged.
    /// </summary>
    public class DodgeBurnLayerFilterChangedParameters
    {
    }
}
