using Common.Core.Images.Bitmap;
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Images;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Images.Base
{
    /// <summary>
    /// Makes previews of image files with the system's codecs, decoded no wider than asked.
    /// </summary>
    public class PreviewImageFactory : IPreviewImageFactory
    {
        public IPreviewImage CreatePreviewFromFile(string filePath, int width)
        {
            try
            {
                using var stream = File.OpenRead(filePath);
                var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                BitmapFrame frame = decoder.Frames[0];
                BitmapSource source = frame;
                if (frame.PixelWidth > width)
                {
                    double scale = (double)width / frame.PixelWidth;
                    source = new TransformedBitmap(frame, new System.Windows.Media.ScaleTransform(scale, scale));
                }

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
