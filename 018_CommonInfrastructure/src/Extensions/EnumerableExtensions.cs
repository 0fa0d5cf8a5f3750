using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Common.Collections.Interfaces;

namespace Common.Infrastructure.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// False for null as well as for an empty sequence.
        /// </summary>
        public static bool HasItems<T>(this IEnumerable<T> source)
        {
            // Any starts an enumeration, so a lazy source is enumerated again by any later loop
            // over it.
            return source != null && source.Any();
        }

        public static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// Does nothing for a null sequence.
        /// </summary>
        public static void ForEachNullSafe<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source == null)
            {
                return;
            }

            foreach (var item in source)
            {
                // A null action only throws once an item is reached; a null or empty source never
                // touches it.
                action(item);
            }
        }

        /// <summary>
        /// Null items are skipped.
        /// </summary>
        public static void AddIfNotNull<T>(this ICollection<T> collection, T item) where T : class
        {
            if (item != null)
            {
                collection.Add(item);
            }
        }

        public static IExtendedReadOnlyCollection<T> ToExtendedReadOnly<T>(this IEnumerable<T> source)
        {
            // ToList copies the items now, so later changes to source do not show. A null source
            // throws.
            return new ExtendedReadOnlyCollection<T>(source.ToList());
        }

        /// <summary>
        /// -1 when the item is not in the collection.
        /// </summary>
        public static int IndexOf<T>(this IExtendedReadOnlyCollection<T> collection, T item)
        {
            // Uses T's default equality and returns the first match; a null item matches the first
            // null element.
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < collection.Count; i++)
            {
                if (comparer.Equals(collection[i], item))
                {
                    return i;
                }
            }

            return -1;
        }

        public static List<T> ToSingleItemList<T>(this T item)
        {
            // A null item still gives a one-element list that holds null.
            return new List<T> { item };
        }
    }
}
