/*
 * Read-only payload naming the changed effect and its parameter.
 */
namespace Common.Infrastructure.Events.EventArgs;

public class EffectUpdatedArgs(string effectName, string paramName)
{
    public string EffectName { get; } = effectName;

    public string ParamName { get; } = paramName;
}
