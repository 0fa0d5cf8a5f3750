/*
 * Enum helpers built on the per-type caches: description lookup, reverse parsing from description
 * text, a bindable list of value/description pairs, and stepping to a neighbouring value. Stepping
 * follows the order of the EnumValuesCache array, which Enum.GetValues sorts by underlying value,
 * and clamps at both ends instead of wrapping around.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.Common.Enumerations;

namespace Common.Infrastructure.Common.Extensions
{
    public static class EnumExtensions
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        public static string GetDescription<TEnum>(this TEnum value) where TEnum : struct
        {
            return EnumValuesDescriptions<TEnum>.GetDescription(value);
        }


        /// <summary>
        /// The value whose Description text (or name) matches, ignoring case; default when none does.
        /// </summary>
        public static TEnum ParseByDescription<TEnum>(this string description) where TEnum : struct
        {
            // Each value's description is compared in turn. A null description matches nothing,
            // and no match yields default(TEnum), the zero value, which may not be a declared
            // member.
            return EnumValuesCache<TEnum>.Values
                .FirstOrDefault(v => string.Equals(v.GetDescription(), description, StringComparison.OrdinalIgnoreCase));
        }

        public static ObservableCollection<KeyValuePair<T, string>> GetEnumValuesWithDescription<T>() where T : struct
        {
            T[] enumValues = EnumValuesCache<T>.Values;

            var list = new List<KeyValuePair<T, string>>();
            foreach (var enumValue in enumValues)
            {
                var pair = new KeyValuePair<T, string>(enumValue, enumValue.GetDescription());
                list.Add(pair);
            }

            // The ObservableCollection is a new copy, so changes to it do not affect the cached
            // values.
            return new ObservableCollection<KeyValuePair<T, string>>(list);
        }

        public static bool TryGetPrevious<TEnum>(this TEnum current, out TEnum previous) where TEnum : struct
        {
            TEnum[] enumValues = EnumValuesCache<TEnum>.Values;
            // For values [A, B, C], current A gives previousIndex -1, which is clamped to 0.
            // Previous is then A itself and false is returned.
            int previousIndex = Array.IndexOf(enumValues, current) - 1;
            int requiredIndex = Math.Max(0, previousIndex);
            previous = enumValues[requiredIndex];

            return previousIndex >= 0;
        }

        public static bool TryGetNext<TEnum>(this TEnum current, out TEnum next) where TEnum : struct
        {
            TEnum[] enumValues = EnumValuesCache<TEnum>.Values;
            // For values [A, B, C], current C gives nextIndex 3 and maxIndex 2. Next is C itself
            // and false is returned. An undeclared current gives IndexOf -1, so next is the first
            // value and true is returned.
            int nextIndex = Array.IndexOf(enumValues, current) + 1;
            int maxIndex = enumValues.Length - 1;
            int requiredIndex = Math.Min(nextIndex, maxIndex);
            next = enumValues[requiredIndex];

            return nextIndex <= maxIndex;
        }

        public static TEnum GetNext<TEnum>(this TEnum current) where TEnum : struct
        {
            // The bool is discarded, so at the last value the current value comes back unchanged.
            TryGetNext(current, out var next);
            return next;
        }

        public static TEnum GetPrevious<TEnum>(this TEnum current) where TEnum : struct
        {
            // At the first value, the first value itself comes back.
            TryGetPrevious(current, out var previous);
            return previous;
        }
    }
}
