/*
 * Display data for an item: long and short descriptions, plus big and small lazy images.
 */
using Common.Infrastructure.Images;

namespace TalleLin.Core.Templates.Models;

public interface IVisualItem
{
    string LongDescription { get; }

    string ShortDescription { get; }

    LazyImageControl BigLazyImage { get; }

    LazyImageControl SmallLazyImage { get; }
}
