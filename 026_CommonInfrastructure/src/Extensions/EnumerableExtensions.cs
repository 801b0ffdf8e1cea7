using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Common.Collections.Interfaces;

namespace Common.Infrastructure.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// A list of the items that several threads may change at once.
        /// </summary>
        public static ConcurrentList<T> ToConcurrentList<T>(this IEnumerable<T> source)
        {
            return new ConcurrentList<T>(source);
        }

        /// <summary>
        /// The items that are not null; none when the sequence itself is null.
        /// </summary>
        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> source)
        {
            return source?.Where(item => item != null) ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// True when the sequence is there and holds at least one item.
        /// </summary>
        public static bool HasItems<T>(this IEnumerable<T> source)
        {
            return source != null && source.Any();
        }

        /// <summary>
        /// A new list of the items; an empty list when the sequence itself is null.
        /// </summary>
        public static List<T> ToListNullSafe<T>(this IEnumerable<T> source)
        {
            return source?.ToList() ?? new List<T>();
        }

        /// <summary>
        /// A copy of the items taken while holding the collection's lock, for walking a collection
        /// that another thread may change; an empty list when the collection is null.
        /// </summary>
        public static List<T> GetSafeCopy<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                return new List<T>();
            }

            lock (source)
            {
                return source.ToList();
            }
        }

        /// <summary>
        /// Runs the action on each item in order; nothing when the sequence is null.
        /// </summary>
        public static void ForEachNullSafe<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source == null)
            {
                return;
            }

            foreach (T item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// True when the sequence is null or holds no item (a string: null or "").
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return !source.HasItems();
        }

        /// <summary>
        /// Adds the items to the collection in order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }

        /// <summary>
        /// The items in the comparer's order; items that compare equal keep their order.
        /// </summary>
        public static ObservableCollection<T> ToSortedObservableCollection<T>(this IEnumerable<T> source, IComparer<T> comparer)
        {
            return new ObservableCollection<T>(source.OrderBy(x => x, comparer));
        }

        /// <summary>
        /// The sequence itself, or an empty one when it is null.
        /// </summary>
        public static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> source) => source ?? Enumerable.Empty<T>();

        /// <summary>
        /// Each item's result, in the order of the items, each awaited before the next is asked for.
        /// </summary>
        public static async IAsyncEnumerable<TResult> ToAsyncEnumerable<T, TResult>(this IEnumerable<T> source, Func<T, ValueTask<TResult>> selector)
        {
            foreach (T item in source)
            {
                yield return await selector(item).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The items with the separator between each two of them: [A, B, C] gives A, s, B, s, C.
        /// </summary>
        public static IEnumerable<T> Intersperse<T>(this IEnumerable<T> source, T separator)
        {
            bool first = true;
            foreach (T item in source)
            {
                if (!first)
                {
                    yield return separator;
                }

                first = false;
                yield return item;
            }
        }

        /// <summary>
        /// Each item with the place it first has in the list; none for a null list.
        /// </summary>
        public static Dictionary<T, int> ToIndexedDictionary<T>(this IReadOnlyList<T> source)
        {
            var result = new Dictionary<T, int>();
            for (int i = 0; i < (source?.Count ?? 0); i++)
            {
                if (source[i] != null)
                {
                    result.TryAdd(source[i], i);
                }
            }

            return result;
        }

        /// <summary>
        /// The greatest item by the comparer (the first of equals); false when there is none.
        /// </summary>
        public static bool TryGetMax<T>(this IEnumerable<T> source, IComparer<T> comparer, out T max)
        {
            max = default;
            bool found = false;
            foreach (T item in source ?? Enumerable.Empty<T>())
            {
                if (!found || comparer.Compare(item, max) > 0)
                {
                    max = item;
                    found = true;
                }
            }

            return found;
        }

        /// <summary>
        /// The sequence without its null items.
        /// </summary>
        public static IEnumerable<T> SkipIfNull<T>(this IEnumerable<T> source) where T : class => source.Where(item => item != null);

        public static IExtendedReadOnlyCollection<T> ToExtendedReadOnly<T>(this IEnumerable<T> source) => new ExtendedReadOnlyCollection<T>(source);

        /// <summary>
        /// The items by key, the first item of a key winning; looking up a key that is not there
        /// gives null instead of failing.
        /// </summary>
        public static SafeIndexerDictionary<TKey, T> ToSafeIndexerDictionary<TKey, T>(this IEnumerable<T> source, Func<T, TKey> keySelector)
            where T : class
        {
            return new SafeIndexerDictionary<TKey, T>(source, keySelector);
        }

        /// <summary>
        /// The object as the single item of a query, so a text predicate can be run over it.
        /// </summary>
        public static IQueryable<T> ToQueryableObject<T>(this T item) => new[] { item }.AsQueryable();
    }
}
