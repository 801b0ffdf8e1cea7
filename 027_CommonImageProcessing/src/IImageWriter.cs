using Common.ImageProcessing.Primitives;

namespace Common.ImageProcessing
{
    /// <summary>
    /// Writes images through the image engine.
    /// </summary>
    public interface IImageWriter
    {
        /// <summary>
        /// Writes the rendered image to the file in the format its extension names (JPEG, PNG or
        /// TIFF), turned as the orientation says; quality (1..100) is for JPEG, bitDepth (8 or 16
        /// bits a sample) for TIFF.
        /// </summary>
        void WriteImage(ICommonImageInfo image, string filePath, int quality, int bitDepth, ImageOrientationEnum orientation, string software);
    }
}
