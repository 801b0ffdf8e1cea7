/*
 * An immutable record of a category's display name, description and preview image, all fixed at
 * construction.
 */
using Common.Infrastructure.Images;

namespace TalleLin.Core.Templates.Models;

public class TemplateCategoryListModel
{
    public string Name { get; }
    public string Description { get; }
    public LazyImageControl LazyImage { get; }

    public TemplateCategoryListModel(string name, string description, LazyImageControl lazyImage)
    {
        Name = name;
        Description = description;
        LazyImage = lazyImage;
    }
}
