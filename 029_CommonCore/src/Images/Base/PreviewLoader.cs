using Common.Core.Images.Bitmap;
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

        public IPreviewImage GetPreview(string filePath, IntSize size, bool fitInside = false)
        {
            var preview = _previewImageFactory.CreatePreviewFromFile(filePath, size.Width);
            var source = (preview as BitmapPreviewImage)?.Source;
            if (!fitInside || source == null || source.PixelHeight <= size.Height)
            {
                return preview;
            }

            // Too tall for the box: decoded again at the width that makes its height fit.
            int width = System.Math.Max(1, (int)((long)source.PixelWidth * size.Height / source.PixelHeight));
            return _previewImageFactory.CreatePreviewFromFile(filePath, width);
        }
    }
}
