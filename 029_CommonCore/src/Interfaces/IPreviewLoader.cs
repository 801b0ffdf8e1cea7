using Common.Core.Images.Base;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Interfaces
{
    public interface IPreviewLoader
    {
        /// <summary>
        /// A thumbnail of the image file no wider than the size; null when the file gives none.
        /// </summary>
        PreviewImage GetThumbnailNative(string filePath, IntSize size);
    }
}
