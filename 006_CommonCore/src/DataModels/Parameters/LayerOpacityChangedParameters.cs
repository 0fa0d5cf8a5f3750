namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.LayerOpacityChanged.
    /// </summary>
    public class LayerOpacityChangedParameters
    {
    }
}
