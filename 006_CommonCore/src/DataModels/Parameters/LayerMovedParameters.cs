namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.LayerMoved.
    /// </summary>
    public class LayerMovedParameters
    {
    }
}
