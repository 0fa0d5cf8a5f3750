using System;

namespace Common.Infrastructure.Common.Collections.Interfaces
{
    /// <summary>
    /// Interface for thread-safe dictionary.
    /// </summary>
    /// <typeparam name="T">Key Type.</typeparam>
    /// <typeparam name="TValue">Value Type.</typeparam>
    public interface ILazyConcurrentDictionary<T, TValue>
    {
        /// <summary>
        /// Determined whether collection contains a specific key.
        /// </summary>
        /// <param name="key">Searching key.</param>
        /// <returns>True  if specified key is found; false otherwise.</returns>
        bool ContainsKey(T key);

        /// <summary>
        /// Returns the value associated with the specified key, or adds a new value to the Dictionary if the key does not exist.
        /// </summary>
        /// <param name="key">Key object.</param>
        /// <param name="valueFactory">The factory method to create a new Value.</param>
        /// <returns>Value object with specified key or newly created value using valueFactory if key is not found.</returns>
        TValue GetOrAdd(T key, Func<T, TValue> valueFactory);

        /// <summary>
        /// Adds a new Value to the Dictionary.
        /// </summary>
        /// <param name="key"> The key. </param>
        /// <param name="value">Value object.</param>
        /// <returns>True if adding was successful; false if Value with such key already exist.</returns>
        bool TryAdd(T key, TValue value);

        /// <summary>
        /// Gets the value with specified key.
        /// </summary>
        /// <param name="key">Searching key.</param>
        /// <param name="value">Value object with specified key.</param>
        /// <returns>True if value with specified key is found; false otherwise.</returns>
        bool TryGetValue(T key, out TValue value);

        /// <summary>
        /// Removes the Value with specified key.
        /// </summary>
        /// <param name="key">Key object.</param>
        /// <param name="value">Value object.</param>
        /// <returns>True if value with specified key is found and removed; false if nothing was removed.</returns>
        bool TryRemove(T key, out TValue value);

        /// <summary>
        /// Clears all Values from collection.
        /// </summary>
        void Clear();
    }
}
