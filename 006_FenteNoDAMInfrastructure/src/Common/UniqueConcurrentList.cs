/*
 * A thread-safe list of distinct values, kept in order from oldest to newest. Once Limit is
 * exceeded, the oldest values are dropped. One lock guards every operation.
 */
using System.Collections.Generic;
using System.Linq;

namespace FenteNo.DAM.Infrastructure.Common
{
    public class UniqueConcurrentList<T>
    {
        public int Limit { get; }
        private LinkedList<T> _linkedList;
        private readonly object _lockObj = new object();

        public UniqueConcurrentList(int limit)
        {
            Limit = limit;
            Init();
        }

        public void Add(T value)
        {
            lock (_lockObj)
            {
                // Adding a value that is already present moves it to the end. For example, with
                // Limit 3 and contents A, B, C, Add(A) gives B, C, A, and then Add(D) gives C, A,
                // D.
                if (_linkedList.Contains(value))
                {
                    _linkedList.Remove(value);
                }

                _linkedList.AddLast(value);

                // If Limit is zero or negative, the list is empty after every Add.
                while (_linkedList.Count > Limit)
                {
                    _linkedList.RemoveFirst();
                }
            }
        }

        public void Clear()
        {
            lock (_lockObj)
            {
                _linkedList.Clear();
            }
        }

        public List<T> ToList()
        {
            lock (_lockObj)
            {
                // Returns a copy, so callers can enumerate it without holding the lock.
                return _linkedList.ToList();
            }
        }

        private void Init()
        {
            _linkedList = new LinkedList<T>();
        }
    }
}
