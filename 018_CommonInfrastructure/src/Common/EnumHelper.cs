using Common.Infrastructure.Common.Enumerations;

namespace Common.Infrastructure.Common
{
    public static class EnumHelper<TEnum>
        where TEnum : struct
    {
        /// <summary>
        /// All values of the enum in declaration order, read once per enum type.
        /// </summary>
        public static TEnum[] GetValues()
        {
            return EnumValuesCache<TEnum>.Values;
        }
    }
}
