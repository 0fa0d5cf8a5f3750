namespace Common.Core.DTO
{
    /// <summary>
    /// Other effects an effect depends on; carried with the effect and its copies.
    /// </summary>
    public class EffectDependencies
    {
    }
}
