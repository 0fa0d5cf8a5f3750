/*
 * Default lower and upper bounds, -100 and 100, for effect parameter values.
 */
namespace Common.Infrastructure.Consts
{
    public static class EffectParametersConsts
    {
        public const float DefaultMinimumValue = -100;

        public const float DefaultMaximumValue = 100;
    }
}
