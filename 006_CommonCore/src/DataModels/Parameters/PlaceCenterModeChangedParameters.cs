namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.PlaceCenterModeChanged.
    /// </summary>
    public class PlaceCenterModeChangedParameters
    {
    }
}
