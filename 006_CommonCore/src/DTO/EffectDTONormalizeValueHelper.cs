namespace Common.Core.DTO
{
    /// <summary>
    /// Maps an effect value to -1..1 around a default: 0 at the default, 1 at the maximum and -1
    /// at the minimum, so a value can be carried over to an effect with another default.
    /// </summary>
    public static class EffectDTONormalizeValueHelper
    {
        public static double NormalizeValue(NormalizedEffectDTO effect)
        {
            return NormalizeValue(effect, effect.Default);
        }

        public static double NormalizeValue(NormalizedEffectDTO effect, double defaultValue)
        {
            var range = effect.Value >= defaultValue ? effect.MaxValue - defaultValue : defaultValue - effect.MinValue;
            return range == 0 ? 0 : (effect.Value - defaultValue) / range;
        }

        /// <summary>
        /// The value that effect's NormalizedValue stands for around the given default.
        /// </summary>
        public static double DenormalizeValue(NormalizedEffectDTO effect, double defaultValue)
        {
            var normalized = effect.NormalizedValue;
            var range = normalized >= 0 ? effect.MaxValue - defaultValue : defaultValue - effect.MinValue;
            return defaultValue + normalized * range;
        }
    }
}
