namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.SetOrientationModeChanged.
    /// </summary>
    public class SetOrientationModeChangedParameters
    {
    }
}
