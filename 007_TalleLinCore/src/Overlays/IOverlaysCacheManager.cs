/*
 * Caches overlay textures: add-or-get by file and preview path, remove by file path alone.
 */
using System.Windows.Media.Imaging;

namespace TalleLin.Core.Overlays;

public interface IOverlaysCacheManager
{
    BitmapSource AddOrGetTextureFromCache(string filePath, string previewPath);

    void RemoveTexureFromCache(string filePath);
}
