using Common.Core.Interfaces;
using Common.ImageProcessing;
using Common.ImageProcessing.Primitives;

namespace Common.Core
{
    /// <summary>
    /// The image writer that the editor hands on to the export: it writes through the image
    /// engine's writer.
    /// </summary>
    public class ImageWriterWrapper : IImageWriterWrapper
    {
        private readonly IImageWriter _imageWriter;

        public ImageWriterWrapper(IImageWriter imageWriter)
        {
            _imageWriter = imageWriter;
        }

        public void WriteImage(ICommonImageInfo image, string filePath, int quality, int bitDepth, ImageOrientationEnum orientation, string software)
        {
            _imageWriter.WriteImage(image, filePath, quality, bitDepth, orientation, software);
        }
    }
}
