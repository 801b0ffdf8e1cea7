using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Images;

namespace Common.Core.Images.Base
{
    public interface IPreviewImageFactory
    {
        /// <summary>
        /// The preview of an image file, decoded to the given width and turned as the orientation
        /// says; null when the file gives no image.
        /// </summary>
        IPreviewImage CreatePreviewFromFile(string filePath, int width, ImageOrientationEnum orientation = ImageOrientationEnum.TopLeftSide);
    }
}
