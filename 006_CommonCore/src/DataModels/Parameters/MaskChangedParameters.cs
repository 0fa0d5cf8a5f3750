namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.LayerMaskChanged and FilterMaskChanged.
    /// </summary>
    public class MaskChangedParameters
    {
    }
}
