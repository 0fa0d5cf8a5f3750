/*
 * Adds an upsert overload that stores the given value whether or not the key already exists.
 */
using System.Collections.Concurrent;

namespace Common.Infrastructure.Extensions
{
    public static class ConcurrentDictionaryExtensions
    {
        public static void AddOrUpdate<TKey, TVal>(this ConcurrentDictionary<TKey, TVal> dict, TKey key, TVal value)
        {
            // The update delegate ignores both the key and the existing value, so the new value
            // always replaces it.
            dict.AddOrUpdate(key, value, (_, __) => value);
        }
    }
}
