/*
 * Orders sorted items by ascending Order, then newest CreationDate first, then Name under
 * invariant culture. Any comparison involving a null item returns 0, so a null counts as equal to
 * every item.
 */
using System;
using System.Collections.Generic;
using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.Templates.Deserializing;

internal class SortedItemComparer : IComparer<ISortedItem>
{
    private const int InvertCompare = -1;

    public int Compare(ISortedItem? x, ISortedItem? y)
    {
        int result = 0;
        if (x is not null && y is not null)
        {
            if (x.Order != y.Order)
            {
                result = x.Order.CompareTo(y.Order);
            }
            else if (x.CreationDate != y.CreationDate)
            {
                // Multiplying by -1 puts a later CreationDate before an earlier one.
                result = x.CreationDate.CompareTo(y.CreationDate) * InvertCompare;
            }
            else
            {
                result = string.Compare(x.Name, y.Name, StringComparison.InvariantCulture);
            }
        }

        return result;
    }
}
