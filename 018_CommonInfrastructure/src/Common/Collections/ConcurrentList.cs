using System.Collections;
using System.Collections.Generic;

namespace Common.Infrastructure.Common.Collections
{
    /// <summary>
    /// A list that may be changed from several threads; enumeration walks a copy, so the list can
    /// change while it is being enumerated.
    /// </summary>
    public class ConcurrentList<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly object _syncRoot = new object();

        public void Add(T item)
        {
            lock (_syncRoot)
            {
                _items.Add(item);
            }
        }

        public bool Remove(T item)
        {
            lock (_syncRoot)
            {
                return _items.Remove(item);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            List<T> copy;
            lock (_syncRoot)
            {
                copy = new List<T>(_items);
            }

            return copy.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
