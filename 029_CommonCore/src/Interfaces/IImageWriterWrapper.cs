using Common.ImageProcessing.Primitives;

namespace Common.Core.Interfaces
{
    public interface IImageWriterWrapper
    {
        /// <summary>
        /// Writes the rendered image to the file in the format its extension names, turned as the
        /// orientation says; a TIFF file with the bits a sample that bitDepth names (8 or 16).
        /// </summary>
        void WriteImage(ICommonImageInfo image, string filePath, int quality, int bitDepth, ImageOrientationEnum orientation, string software);
    }
}
