/*
 * Guards a List with one lock so that count, removal, clearing and enumeration from several
 * threads never interleave. Items are copied in at construction, and after that the list can only
 * shrink.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Common.Infrastructure.Common.Collections
{
    /// <summary>
    /// A list that several threads may change and read at once; enumerating it goes over a copy.
    /// </summary>
    public class ConcurrentList<T> : IEnumerable<T>
    {
        private readonly List<T> _items;
        private readonly object _lock = new object();

        public ConcurrentList(IEnumerable<T> items)
        {
            _items = items.ToList();
        }

        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return _items.Count;
                }
            }
        }

        public bool Remove(T item)
        {
            lock (_lock)
            {
                return _items.Remove(item);
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _items.Clear();
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (_lock)
            {
                // Copies the items under the lock and returns an enumerator over the copy. A
                // caller looping over it sees a snapshot and gets no collection-modified error
                // when another thread removes items meanwhile.
                return _items.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
