/*
 * Random selection without replacement: GetRandomItems lazily drains up to itemsCount elements
 * through TryRemoveRandomItem, which removes each chosen element from the source list. AddOrUpdate
 * appends to a per-key list, creating it on first use.
 */
using System;
using System.Collections.Generic;
using Common.Infrastructure.Extensions;

namespace TalleLin.Core.Templates.SuggestedItems.Extensions
{
    internal static class ListExtensions
    {
        public static IEnumerable<TItem> GetRandomItems<TItem>(
            this List<TItem> source,
            Random random,
            int itemsCount)
        {
            var counter = 0;
            
            // Removal happens only as the caller enumerates, so stopping early leaves the rest of
            // the list in place, and a list with no items ends the sequence.
            while (counter < itemsCount && source.TryRemoveRandomItem(random, out var item))
            {
                yield return item;
                counter++;
            }
        }

        public static bool TryRemoveRandomItem<TItem>(this List<TItem> source, Random random, out TItem item)
        {
            item = default;
            if (!source.HasItems())
            {
                return false;
            }

            // The upper bound is exclusive, so the index stays within 0..Count-1.
            var index = random.Next(0, source.Count);
            item = source[index];
            source.RemoveAt(index);

            return true;
        }

        public static void AddOrUpdate<TKey, TVal>(this IDictionary<TKey, List<TVal>> source, TKey key, TVal value)
        {
            if (source.TryGetValue(key, out var collection))
            {
                collection.Add(value);
                return;
            }

            source.Add(key, new List<TVal> { value });
        }
    }
}
