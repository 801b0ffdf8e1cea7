using Common.Core.Images.Bitmap;
using Common.Core.Images.Base;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Images;

namespace Common.Core.Interfaces
{
    public interface IPreviewLoader
    {
        /// <summary>
        /// A thumbnail of the image file no wider than the size; null when the file gives none.
        /// </summary>
        BitmapPreviewImage GetThumbnailNative(string filePath, IntSize size);

        /// <summary>
        /// A preview of the image file decoded to the size's width, or whole inside the size when
        /// fitInside is set; null when the file gives none.
        /// </summary>
        IPreviewImage GetPreview(string filePath, IntSize size, bool fitInside = false);
    }
}
