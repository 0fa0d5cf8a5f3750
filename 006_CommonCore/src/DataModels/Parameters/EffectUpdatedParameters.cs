namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.EffectUpdated.
    /// </summary>
    public class EffectUpdatedParameters
    {
    }
}
