/*
 * Parent of ISuggestedItem children: a read-only list, added in batches and removed one at a time.
 */
using System.Collections.Generic;

namespace TalleLin.Core.Templates.Models;

public interface IChildContainer<TChild> where TChild : ISuggestedItem
{
    IReadOnlyCollection<TChild> Children { get; }

    void AddChildren(IEnumerable<TChild> children);

    void RemoveChild(TChild child);
}
