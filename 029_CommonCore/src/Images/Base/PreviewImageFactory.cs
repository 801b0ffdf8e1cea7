using Common.Core.Images.Bitmap;
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Images;
using CyraTo;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Images.Base
{
    /// <summary>
    /// Makes previews of image files with the system's codecs, turned as the image is shown and
    /// no wider than asked.
    /// </summary>
    public class PreviewImageFactory : IPreviewImageFactory
    {
        /// <summary>
        /// Returns null when the file can't be read or decoded with one of the caught exceptions;
        /// other exceptions propagate.
        /// </summary>
        public IPreviewImage CreatePreviewFromFile(string filePath, int width, ImageOrientationEnum orientation = ImageOrientationEnum.TopLeftSide)
        {
            try
            {
                using var stream = File.OpenRead(filePath);
                // OnLoad reads all the pixels now, so the frame outlives the stream disposed at
                // the end of the method.
                var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                BitmapFrame frame = decoder.Frames[0];
                BitmapSource source = frame;
                (int quarterTurns, bool isMirrored) = MiplFlipRotateHelper.GetTransform(orientation);
                // An odd number of quarter turns swaps the sides: a 4000x3000 frame turned once is
                // 3000 wide as shown.
                int shownWidth = quarterTurns % 2 == 0 ? frame.PixelWidth : frame.PixelHeight;
                if (shownWidth > width || orientation != ImageOrientationEnum.TopLeftSide)
                {
                    // Never scales up: asking 6000 of a 3000-wide image keeps the scale at 1.
                    double scale = Math.Min(1, (double)width / shownWidth);
                    var transform = new TransformGroup();
                    // A negative x scale mirrors; it comes before the rotation in the group, so
                    // mirroring is applied first.
                    transform.Children.Add(new ScaleTransform(isMirrored ? -scale : scale, scale));
                    transform.Children.Add(new RotateTransform(90 * quarterTurns));
                    source = new TransformedBitmap(frame, transform);
                }

                // Keeps the frame's color contexts on the preview; freezing lets other threads
                // read it.
                BitmapFrame preview = BitmapFrame.Create(source, null, null, frame.ColorContexts);
                preview.Freeze();
                return new BitmapPreviewImage(preview);
            }
            catch (Exception exception) when (exception is IOException or NotSupportedException or FileFormatException or UnauthorizedAccessException or ArgumentException)
            {
                Log.Warning($"No preview of {filePath}: {exception.Message}");
                return null;
            }
        }
    }
}
