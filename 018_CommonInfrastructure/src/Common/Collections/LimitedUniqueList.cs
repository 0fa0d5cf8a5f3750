using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Common.Infrastructure.Common.Collections
{
    /// <summary>
    /// A list without duplicates that holds at most Capacity items. Inserting an item already
    /// present moves it to the new position; items past the capacity are dropped from the end.
    /// </summary>
    public class LimitedUniqueList<T> : Collection<T>
    {
        private const int DefaultCapacity = 15;

        public LimitedUniqueList()
            : this(DefaultCapacity)
        {
        }

        public LimitedUniqueList(int capacity)
        {
            Capacity = capacity;
        }

        public int Capacity { get; }

        protected override void InsertItem(int index, T item)
        {
            var existingIndex = IndexOf(item);
            if (existingIndex >= 0)
            {
                RemoveItem(existingIndex);
                if (existingIndex < index)
                {
                    index--;
                }
            }

            base.InsertItem(index, item);

            while (Count > Capacity)
            {
                RemoveItem(Count - 1);
            }
        }

        protected override void SetItem(int index, T item)
        {
            var existingIndex = IndexOf(item);
            if (existingIndex >= 0 && existingIndex != index)
            {
                RemoveItem(existingIndex);
                if (existingIndex < index)
                {
                    index--;
                }
            }

            base.SetItem(index, item);
        }
    }
}
