/*
 * Holds, per enum type, the array of its declared values, computed once by the static constructor;
 * a non-enum TEnum makes first access throw TypeInitializationException.
 */
using System;

namespace Common.Infrastructure.Common.Enumerations
{
    internal static class EnumValuesCache<TEnum>
        where TEnum : struct
    {
        public static TEnum[] Values { get; }

        static EnumValuesCache()
        {
            var enumType = typeof(TEnum);

            if (!enumType.IsEnum)
            {
                throw new ArgumentException($"Argument {enumType.FullName} is not an Enum");
            }

            Values = (TEnum[]) Enum.GetValues(enumType);
        }
    }
}
