/*
 * Sort keys for an item: numeric order, name and creation date.
 */
using System;

namespace TalleLin.Core.Templates.Models;

public interface ISortedItem
{
    int Order { get; }

    string Name { get; }

    DateTime CreationDate { get; }
}
