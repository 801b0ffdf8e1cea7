/*
 * Items with read-only tags, the constraint used by suggestion finders.
 */
using System.Collections.Generic;

namespace TalleLin.Core.Templates.Models;

public interface ISuggestedItem
{
    IReadOnlyCollection<string> Tags { get; }
}
