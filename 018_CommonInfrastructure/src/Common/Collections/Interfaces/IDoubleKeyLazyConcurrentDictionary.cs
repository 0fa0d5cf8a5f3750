using System;

namespace Common.Infrastructure.Common.Collections.Interfaces
{
    /// <summary>
    /// Interface for double key thread-safe dictionary.
    /// </summary>
    /// <typeparam name="TKey1">The first Key type.</typeparam>
    /// <typeparam name="TKey2">The second Key type.</typeparam>
    /// <typeparam name="TValue">The Value type. Must implement <see cref="IDoubleKey{Key,Key}"/>.</typeparam>
    public interface IDoubleKeyLazyConcurrentDictionary<TKey1, TKey2, TValue> where TValue : IDoubleKey<TKey1, TKey2>
    {
        /// <summary>
        /// Returns the value associated with the specified key, or adds a new value to the Dictionary if the key does not exist.
        /// </summary>
        /// <param name="doubleKey">Key object.</param>
        /// <param name="valueFactory">The factory method to create a new Value.</param>
        /// <returns>Value object with specified key or newly created value using valueFactory if key is not found.</returns>
        TValue GetOrAdd(IDoubleKey<TKey1, TKey2> doubleKey, Func<TKey1, TValue> valueFactory);

        /// <summary>
        /// Returns the value associated with the first key, or adds a new value to the Dictionary if the key does not exist.
        /// </summary>
        /// <param name="key">First key.</param>
        /// <param name="valueFactory">The factory method to create a new Value.</param>
        /// <returns>Value object with specified key or newly created value using valueFactory if key is not found.</returns>
        TValue GetOrAddByFirstKey(TKey1 key, Func<TKey1, TValue> valueFactory);

        /// <summary>
        /// Returns the value associated with the second key, or adds a new value to the Dictionary if the key does not exist.
        /// </summary>
        /// <param name="key">Second key.</param>
        /// <param name="valueFactory">The factory method to create a new Value.</param>
        /// <returns>Value object with specified key or newly created value using valueFactory if key is not found.</returns>
        TValue GetOrAddBySecondKey(TKey2 key, Func<TKey2, TValue> valueFactory);

        /// <summary>
        /// Adds a new Value to the Dictionary.
        /// </summary>
        /// <param name="doubleKeyValue">Value object implemented <see cref="IDoubleKey{Key,Key}"/>. </param>
        /// <returns>True if adding was successful; false if Value with such keys already exist.</returns>
        bool TryAdd(TValue doubleKeyValue);

        /// <summary>
        /// Adds a new Value to the Dictionary with the first key.
        /// </summary>
        /// <param name="key"> The first key. </param>
        /// <param name="value"> The value to add.</param>
        /// <returns>True if adding was successful; false if Value with such key already exist.</returns>
        bool TryAddByFirstKey(TKey1 key, TValue value);

        /// <summary>
        /// Adds a new Value to the Dictionary with the second key.
        /// </summary>
        /// <param name="key"> The second key. </param>
        /// <param name="value"> The value to add.</param>
        /// <returns>True if adding was successful; false if Value with such key already exist.</returns>
        bool TryAddBySecondKey(TKey2 key, TValue value);

        /// <summary>
        /// Gets the Value with specified double key.
        /// </summary>
        /// <param name="doubleKey">Key object.</param>
        /// <param name="value">The Value object.</param>
        /// <returns>True if previously added Value is found; false otherwise.</returns>
        bool TryGetValue(IDoubleKey<TKey1, TKey2> doubleKey, out TValue value);

        /// <summary>
        /// Gets the Value with specified first key.
        /// </summary>
        /// <param name="key">The first key.</param>
        /// <param name="value">The Value object.</param>
        /// <returns>True if previously added Value is found; false otherwise.</returns>
        bool TryGetValueByFirstKey(TKey1 key, out TValue value);

        /// <summary>
        /// Gets the Value with specified second key.
        /// </summary>
        /// <param name="key">The second key.</param>
        /// <param name="value">The Value object.</param>
        /// <returns>True if previously added Value is found; false otherwise.</returns>
        bool TryGetValueBySecondKey(TKey2 key, out TValue value);

        /// <summary>
        /// Removes the Value with specified double key.
        /// </summary>
        /// <param name="doubleKeyValue">Value object. </param>
        /// <param name="value">Value object. </param>
        /// <returns>True if previously added Value is found and removed; false if nothing was removed.</returns>
        bool TryRemove(TValue doubleKeyValue, out TValue value);

        /// <summary>
        /// Removes the Value with the specified first key.
        /// </summary>
        /// <param name="key">First key.</param>
        /// <param name="value">The value by first key.</param>
        /// <returns>True if previously added Value is found and removed; false if nothing was removed.</returns>
        bool TryRemoveByFirstKey(TKey1 key, out TValue value);

        /// <summary>
        /// Removes the Value with the specified second key.
        /// </summary>
        /// <param name="key">Second key.</param>
        /// <param name="value">The value by second key.</param>
        /// <returns>True if previously added Value is found and removed; false if nothing was removed.</returns>
        bool TryRemoveBySecondKey(TKey2 key, out TValue value);

        /// <summary>
        /// Updates a value with first key with specified value object. Enumerates all Values to find the right one.
        /// </summary>
        /// <param name="value">Value object. </param>
        /// <param name="oldKey">Old key.</param>
        /// <returns>True if the first key is updated successfully; false if a Value with specified old key is not found.</returns>
        bool TryUpdateFirstKey(TKey1 oldKey, TValue value);

        /// <summary>
        /// Updates a value with second key with specified value object. Enumerates all Values to find the right one.
        /// </summary>
        /// <param name="oldKey">Old second key.</param>
        /// <param name="value">Value object. </param>
        /// <returns>True if the second key is updated successfully; false if a Value with specified old key is not found.</returns>
        bool TryUpdateSecondKey(TKey2 oldKey, TValue value);

        /// <summary>
        /// Clears all Values from collection.
        /// </summary>
        void Clear();
    }
}
