using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Common.Infrastructure.Common.Collections
{
    /// <summary>
    /// An observable collection that takes many items with one Reset notice instead of one notice
    /// an item. Items still pass through InsertItem and ClearItems, so subclasses see each of them.
    /// It keeps no order of its own: items stay in the order they came in.
    /// </summary>
    public class RangeObservableCollection<T> : SortedObservableCollection<T>
    {
        private bool _isNotificationSuppressed;

        public void AddRange(IEnumerable<T> items)
        {
            RunSilently(() =>
            {
                foreach (T item in items)
                {
                    Add(item);
                }
            });
        }

        /// <summary>
        /// Replaces all items with the given ones, in their order.
        /// </summary>
        public void Replace(IEnumerable<T> items)
        {
            var newItems = new List<T>(items);
            RunSilently(() =>
            {
                Clear();
                foreach (T item in newItems)
                {
                    Add(item);
                }
            });
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_isNotificationSuppressed)
            {
                base.OnCollectionChanged(e);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (!_isNotificationSuppressed)
            {
                base.OnPropertyChanged(e);
            }
        }

        private void RunSilently(System.Action change)
        {
            _isNotificationSuppressed = true;
            try
            {
                change();
            }
            finally
            {
                _isNotificationSuppressed = false;
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
