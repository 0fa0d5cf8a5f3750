namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.LayerNameChanged.
    /// </summary>
    public class LayerNameChangedParameters
    {
    }
}
