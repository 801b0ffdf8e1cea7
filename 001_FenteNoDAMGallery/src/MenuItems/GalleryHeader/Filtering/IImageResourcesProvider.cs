using System.Windows;

namespace FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering;

/// <summary>
/// Retrieves the image resource by key
/// </summary>
public interface IImageResourcesProvider
{
    /// <summary>
    /// Gets a resource by key, that should return an instance of the Image control
    /// </summary>
    /// <param name="imageKey">A specified key of resource for an Image</param>
    /// <returns>Object of Image control</returns>
    FrameworkElement GetResourceByKey(string imageKey);
}
