using System;
using System.Collections.Generic;

namespace Common.Infrastructure.Common.Collections
{
    /// <summary>
    /// Items by key whose indexer gives null for a key that is not there, so a predicate can test
    /// an item's presence before using it.
    /// </summary>
    public class SafeIndexerDictionary<TKey, T>
        where T : class
    {
        private readonly Dictionary<TKey, T> _items = new();

        public SafeIndexerDictionary(IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            foreach (T item in items)
            {
                _items.TryAdd(keySelector(item), item);
            }
        }

        public T this[TKey key] => key != null && _items.TryGetValue(key, out T item) ? item : null;
    }
}
