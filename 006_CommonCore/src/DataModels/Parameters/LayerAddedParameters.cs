namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.LayerAdded.
    /// </summary>
    public class LayerAddedParameters
    {
    }
}
