/*
 * Writes a rendered image to a file through the native library, passing its pixels along with
 * quality, bit depth, orientation and software settings.
 */
using System;
using Common.ImageProcessing;
using Common.ImageProcessing.Primitives;
using ImageProcessing;

namespace CyraTo
{
    public class MiplImageWriter : IImageWriter, IDisposable
    {
        private IResultFactory _factory;

        public MiplImageWriter(IResultFactory factory)
        {
            _factory = factory;
        }

        public void WriteImage(ICommonImageInfo image, string filePath, int quality, int bitDepth, ImageOrientationEnum orientation, string software)
        {
            // Any other ICommonImageInfo, or null, throws ArgumentException before anything is
            // written.
            CreatedImageInfo created = image as CreatedImageInfo ?? throw new ArgumentException("Only an image the engine rendered can be written.", nameof(image));
            // A null path gives ArgumentNullException, and an empty one gives ArgumentException.
            ArgumentException.ThrowIfNullOrEmpty(filePath);
            NativeMethods.WriteImageFile(filePath, created.Width, created.Height, created.Pixels, quality, bitDepth, orientation, software);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Drops the factory reference without disposing it.
                _factory = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
