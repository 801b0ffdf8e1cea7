using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Images;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Images.Bitmap
{
    /// <summary>
    /// Decodes image data with the system's codecs into image controls.
    /// </summary>
    public class ImageFactory : IImageFactory
    {
        /// <summary>
        /// Decoding waits until the lazy control calls the delegate, and then runs synchronously
        /// inside it.
        /// </summary>
        public LazyImageControl CreateLazyImage(byte[] data) => new(() => Task.FromResult<IImageControl>(Decode(data)));

        private static BitmapImageControl Decode(byte[] data)
        {
            // Null or empty data gives a null control rather than an exception.
            if (data == null || data.Length == 0)
            {
                return null;
            }

            try
            {
                // OnLoad reads the data at once, so the frame does not depend on the stream
                // afterwards.
                var decoder = BitmapDecoder.Create(new MemoryStream(data), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                BitmapFrame frame = decoder.Frames[0];
                // Frozen so the frame can be used from threads other than the decoding one.
                frame.Freeze();
                return new BitmapImageControl(frame, Stretch.Uniform);
            }
            catch (Exception exception) when (exception is NotSupportedException or FileFormatException or ArgumentException)
            {
                Log.Warning($"No image in the data: {exception.Message}");
                return null;
            }
        }
    }
}
