using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Common.Infrastructure.Common.Collections
{
    /// <summary>
    /// An observable collection that changes several items with one reset notification.
    /// </summary>
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Replaces all items with the given ones.
        /// </summary>
        public void Replace(IEnumerable<T> items)
        {
            var newItems = items?.ToList() ?? new List<T>();

            CheckReentrancy();
            Items.Clear();
            foreach (var item in newItems)
            {
                Items.Add(item);
            }

            OnReset();
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            var oldItems = items?.ToList() ?? new List<T>();

            CheckReentrancy();
            foreach (var item in oldItems)
            {
                Items.Remove(item);
            }

            OnReset();
        }

        /// <summary>
        /// Inserts the item, then drops items from the end until at most maxCount are left.
        /// </summary>
        public void Insert(int index, T item, int maxCount)
        {
            CheckReentrancy();
            Items.Insert(index, item);
            while (Items.Count > maxCount)
            {
                Items.RemoveAt(Items.Count - 1);
            }

            OnReset();
        }

        private void OnReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
