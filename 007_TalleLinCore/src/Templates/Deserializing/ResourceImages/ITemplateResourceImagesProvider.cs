/*
 * Loads lazy images: big and small collection images and a template image, each from a directory,
 * plus a category image looked up by a guid string.
 */
using System.IO.Abstractions;
using System.Threading.Tasks;
using Common.Infrastructure.Images;

namespace TalleLin.Core.Templates.Deserializing.ResourceImages;

public interface ITemplateResourceImagesProvider
{
    Task<LazyImageControl> GetTemplateCollectionBigImageAsync(IDirectoryInfo directoryInfo);

    Task<LazyImageControl> GetTemplateCollectionSmallImageAsync(IDirectoryInfo directoryInfo);

    Task<LazyImageControl> GetTemplateImageAsync(IDirectoryInfo directoryInfo);
    Task<LazyImageControl> GetCategoryImageAsync(string guid);
}
