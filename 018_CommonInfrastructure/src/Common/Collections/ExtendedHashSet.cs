using System.Collections.Generic;

namespace Common.Infrastructure.Common.Collections
{
    /// <summary>
    /// A hash set that settings can hold and serialize as a list of its items.
    /// </summary>
    public class ExtendedHashSet<T> : HashSet<T>
    {
    }
}
