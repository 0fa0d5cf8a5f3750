namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.LayerBlendModeChanged.
    /// </summary>
    public class LayerBlendModeChangedParameters
    {
    }
}
