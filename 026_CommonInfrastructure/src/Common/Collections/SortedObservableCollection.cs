using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Common.Infrastructure.Common.Collections
{
    /// <summary>
    /// An observable collection kept in the order of its comparer: Add puts an item after the last
    /// one that does not sort after it. Insert and Move place items where they are told, and
    /// Refresh sorts everything again. With no comparer, items keep the order they came in.
    /// </summary>
    public class SortedObservableCollection<T> : ObservableCollection<T>
    {
        private readonly IComparer<T> _comparer;

        public SortedObservableCollection()
        {
        }

        public SortedObservableCollection(IComparer<T> comparer)
        {
            _comparer = comparer;
        }

        public SortedObservableCollection(IEnumerable<T> items, IComparer<T> comparer)
            : this(comparer)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }

        public new void Add(T item)
        {
            if (_comparer == null)
            {
                base.Add(item);
                return;
            }

            int index = Count;
            while (index > 0 && _comparer.Compare(this[index - 1], item) > 0)
            {
                index--;
            }

            InsertItem(index, item);
        }

        /// <summary>
        /// Sorts the items again, for when the values they are compared by have changed; the sort
        /// is stable, so equal items keep their order.
        /// </summary>
        public void Refresh()
        {
            if (_comparer == null)
            {
                return;
            }

            List<T> sorted = this.OrderBy(item => item, _comparer).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                int current = IndexOf(sorted[i]);
                if (current != i)
                {
                    Move(current, i);
                }
            }
        }
    }
}
