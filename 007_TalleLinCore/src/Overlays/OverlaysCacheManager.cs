/*
 * Supplies small texture previews for overlays, backed by a JPEG cache on disk.
 * AddOrGetTextureFromCache maps the texture path to a cache file and returns the cached image when
 * it exists. Otherwise it asks the preview loader for a 128x128 preview of the preview file, or of
 * the texture itself when no preview path is given, and writes the result to the cache.
 * RemoveTexureFromCache deletes that same cache file, so the next request rebuilds it.
 */
using System.IO;
using Common.Core.Interfaces;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Core.Models.Image;
using Common.Core.Images.Bitmap;
using Common.ImageProcessing.Primitives;
using FenteNo.DAM.Infrastructure.Interfaces;
using System.Windows.Media.Imaging;

namespace TalleLin.Core.Overlays
{
    public class OverlaysCacheManager : IOverlaysCacheManager
    {
        private readonly IDAMPathsProvider _pathProvider;
        private readonly IPreviewLoader _previewLoader;

        private readonly IntSize _textureSquarePreviewSize = new IntSize(128, 128);

        public OverlaysCacheManager(IDAMPathsProvider pathProvider, IPreviewLoader previewLoader)
        {
            _pathProvider = pathProvider;
            _previewLoader = previewLoader;
        }

        public BitmapSource AddOrGetTextureFromCache(string filePath, string previewPath)
        {
            // The cache key always comes from filePath, even when previewPath is used below, so a
            // texture and its preview share one cache entry.
            var cacheFilePath = GetCacheFilePath(filePath);

            if (File.Exists(cacheFilePath))
            {
                return NativeImageCodec.LoadBitmapImageFromFile(cacheFilePath);
            }
            else if (!string.IsNullOrEmpty(previewPath))
            {
                return GetPreviewFromFile(previewPath, cacheFilePath);
            }
            else
            {
                return GetPreviewFromFile(filePath, cacheFilePath);
            }
        }

        public void RemoveTexureFromCache(string filePath)
        {
            FileOperationsHelper.TryDeleteFile(GetCacheFilePath(filePath), 1, 100);
        }


        private string GetCacheFilePath(string filePath)
        {
            var fileInfo = new FileInfo(filePath);
            var textureFolder = fileInfo.Directory.Name;
            var textureFilename = fileInfo.Name;
            // Prefixing the folder name keeps textures with the same file name in different
            // folders apart; for example ...\Wood\oak.png becomes Wood_oak.png inside the texture
            // cache folder.
            return Path.Combine(_pathProvider.GetTextureCacheFolderPath(), $"{textureFolder}_{textureFilename}");
        }

        private BitmapSource GetPreviewFromFile(string filePath, string cacheFilePath)
        {
            ///Hint:Here a small thumbnail/preview file is available. The size specified should
            ///Always be larger than the maximum texture's size (64x64) by double resolution 
            var bitmapImage = GetBitmapImage(filePath);
            // A null preview is not cached, so a later call asks the loader again.
            if (bitmapImage != null)
            {
                NativeImageCodec.WriteJpeg(bitmapImage, cacheFilePath, 80);
            }
            return bitmapImage;
        }

        private BitmapSource GetBitmapImage(string filePath)
        {
            var previewImage = _previewLoader.GetPreview(filePath, _textureSquarePreviewSize) as BitmapPreviewImage;
            var image = previewImage?.Source;
            // Freezing makes the WPF bitmap immutable, so it can be used from threads other than
            // the one that created it.
            if (image?.CanFreeze==true) image?.Freeze();
            return image;
        }
    }
}
