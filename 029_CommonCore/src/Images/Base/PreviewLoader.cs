using Common.Core.Interfaces;
using Common.ImageProcessing.Primitives;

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

        public PreviewImage GetThumbnailNative(string filePath, IntSize size) => _previewImageFactory.CreatePreviewFromFile(filePath, size.Width) as PreviewImage;
    }
}
