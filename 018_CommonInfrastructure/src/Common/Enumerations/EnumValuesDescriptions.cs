/*
 * Builds, once per enum type, a lookup from each value to its display text: the member's
 * DescriptionAttribute text when present, otherwise the value's name. The static constructor fills
 * the dictionary from EnumValuesCache, so later lookups are plain dictionary reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Common.Infrastructure.Common.Enumerations
{
    internal static class EnumValuesDescriptions<TEnum>
        where TEnum : struct
    {
        static EnumValuesDescriptions()
        {
            var enumType = typeof(TEnum);
            var values = EnumValuesCache<TEnum>.Values;
            var valuesDescriptions = new Dictionary<TEnum, string>();

            foreach (var value in values)
            {
                valuesDescriptions.Add(value, GetDescription(enumType, value));
            }

            ValueToDescription = valuesDescriptions;
        }

        private static readonly Dictionary<TEnum, string> ValueToDescription;

        public static string GetDescription(TEnum value)
        {
            // A value that is not declared, such as an integer cast to the enum, has no entry and
            // throws KeyNotFoundException.
            return ValueToDescription[value];
        }

        private static string GetDescription(Type enumType, TEnum value)
        {
            string name = value.ToString();
            // A null from TryGetDescription, meaning no member or no attribute, falls back to the
            // name, so the result is never null.
            return TryGetDescription(enumType, name) ?? name;
        }

        private static string TryGetDescription(Type enumType, string valueName)
        {
            // GetMember returns an empty array when no member has this name, which yields null
            // here.
            var member = enumType.GetMember(valueName).FirstOrDefault();
            if (member == null)
            {
                return null;
            }

            var desc = member.GetCustomAttributes(typeof(DescriptionAttribute), false).Cast<DescriptionAttribute>().FirstOrDefault();
            return desc?.Description;
        }
    }
}
