using Common.ImageProcessing.Primitives;

namespace Common.Core.Interfaces
{
    public interface IImageWriterWrapper
    {
        /// <summary>
        /// Writes the rendered image to the file in the format its extension names, turned as the
        /// orientation says.
        /// </summary>
        void WriteImage(ICommonImageInfo image, string filePath, int quality, ImageOrientationEnum orientation, string software);
    }
}
