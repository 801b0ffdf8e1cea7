using System;
using System.IO;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Images;

namespace Common.Core.Images.Bitmap
{
    /// <summary>
    /// A bitmap shown as an Image control, stretched as given.
    /// </summary>
    public class BitmapImageControl : Image, IImageControl
    {
        public BitmapImageControl(BitmapSource source, Stretch stretch)
        {
            Source = source;
            Stretch = stretch;
        }

        /// <summary>
        /// Runs synchronously and returns a completed task; false only for the caught write
        /// exceptions.
        /// </summary>
        public Task<bool> SaveToJpgAsync(string filePath)
        {
            try
            {
                // Source must be a BitmapSource here.
                NativeImageCodec.WriteJpeg((BitmapSource)Source, filePath, 90);
                return Task.FromResult(true);
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or NotSupportedException or InvalidOperationException)
            {
                Log.Warning($"The image cannot be written to {filePath}: {exception.Message}");
                return Task.FromResult(false);
            }
        }
    }
}
