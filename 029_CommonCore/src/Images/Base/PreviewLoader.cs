using Common.Core.Interfaces;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Images;

namespace Common.Core.Images.Base
{
    /// <summary>
    /// Makes thumbnails of resource images (skies, textures) through the preview factory.
    /// </summary>
    public class PreviewLoader : IPreviewLoader
    {
        private readonly IPreviewImageFactory _previewImageFactory;

        public PreviewLoader(IPreviewImageFactory previewImageFactory)
        {
            _previewImageFactory = previewImageFactory;
        }

        public BitmapPreviewImage GetThumbnailNative(string filePath, IntSize size) => _previewImageFactory.CreatePreviewFromFile(filePath, size.Width) as BitmapPreviewImage;

        public IPreviewImage GetPreview(string filePath, int size, bool fitLongerSide = false)
        {
            if (!fitLongerSide)
            {
                return _previewImageFactory.CreatePreviewFromFile(filePath, size);
            }

            // Decoded at the size first; a portrait image is decoded again at the width that
            // makes its height the size.
            var preview = _previewImageFactory.CreatePreviewFromFile(filePath, size) as BitmapPreviewImage;
            var source = preview?.Source;
            if (source != null && source.PixelHeight > size)
            {
                int width = System.Math.Max(1, (int)((long)source.PixelWidth * size / source.PixelHeight));
                return _previewImageFactory.CreatePreviewFromFile(filePath, width);
            }

            return preview;
        }
    }
}
