namespace Common.Filters.Interfaces
{
    /// <summary>
    /// Base of the effect models shown by the filter controls.
    /// </summary>
    public interface IEffectModel
    {
    }
}
