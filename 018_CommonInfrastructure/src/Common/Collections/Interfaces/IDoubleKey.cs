namespace Common.Infrastructure.Common.Collections.Interfaces
{
    /// <summary>
    /// The interface for Value with double key in <see cref="IDoubleKeyLazyConcurrentDictionary{Key,Key,Value}"/>.
    /// </summary>
    /// <typeparam name="TKey1">The first Key type.</typeparam>
    /// <typeparam name="TKey2">The second Key type.</typeparam>
    public interface IDoubleKey<TKey1, TKey2>
    {
        /// <summary>
        /// Returns pair of keys.
        /// </summary>
        (TKey1, TKey2) Key { get; }
    }
}
