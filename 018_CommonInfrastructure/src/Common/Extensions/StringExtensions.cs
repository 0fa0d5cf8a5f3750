/*
 * Small string helpers for null and empty checks, case-insensitive comparison and searching,
 * splitting and substring removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Extensions;

namespace Common.Infrastructure.Common.Extensions
{
    public static class StringExtensions
    {
        public static string OrNullIfEmpty(this string str)
        {
            return string.IsNullOrEmpty(str) ? null : str;
        }

        public static bool EqualsIgnoreCase(this string stringA, string stringB)
        {
            // A null stringA throws NullReferenceException, while a null stringB simply returns
            // false.
            return stringA.Equals(stringB, StringComparison.OrdinalIgnoreCase);
        }

        public static bool TrySplit(this string str, char separator, out List<string> parts)
        {
            // Null or whitespace-only input becomes empty, so the list is empty. Splitting " a, ,b
            // " on ',' trims it to "a, ,b" and gives "a", " ", "b", because whitespace-only parts
            // are kept.
            parts = (str?.Trim() ?? string.Empty)
                    .Split(separator, StringSplitOptions.RemoveEmptyEntries)
                    .ToList();

            return parts.HasItems();
        }

        public static bool ContainsAll(this string str, IEnumerable<string> patterns)
        {
            // An empty pattern set makes ContainsAll true and ContainsAny false.
            return patterns.All(x => str.Contains(x, StringComparison.InvariantCultureIgnoreCase));
        }

        public static bool ContainsAny(this string str, IEnumerable<string> patterns)
        {
            return patterns.Any(x => str.Contains(x, StringComparison.InvariantCultureIgnoreCase));
        }

        public static string RemoveSubstring(this string str, string substring)
        {
            // Every occurrence is removed, and Replace throws when substring is null or empty.
            return str.Replace(substring, "");
        }

        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static bool HasText(this string str)
        {
            // Unlike IsNullOrEmpty, whitespace-only text counts as having no text.
            return !string.IsNullOrWhiteSpace(str);
        }
    }
}
