/*
 * Callbacks for an effect parameter changed by name or a changed mask; they are registered through
 * IDevelopViewModel.HookUserChange.
 */
namespace Common.Infrastructure.Interfaces.Filters
{
    public interface IUserAction
    {
        void EffectParameterChanged(string paramName);
        void MaskChanged();
    }
}
