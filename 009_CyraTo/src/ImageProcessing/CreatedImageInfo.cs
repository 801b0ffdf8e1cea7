using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.ImageProcessing.Primitives;

namespace ImageProcessing
{
    /// <summary>
    /// An image the engine rendered, copied out of the engine: its size, its pixels (four floats a
    /// pixel, red, green, blue and alpha from 0 to 1, row by row) and the part of the image it
    /// shows. The editor shows it as Bitmap, which is made on first use; disposing the image
    /// releases both.
    /// </summary>
    public class CreatedImageInfo : ICommonImageInfo
    {
        private readonly IntRect _renderRect;
        private float[] _pixels;

        /// <summary>
        /// The BitmapSource once made. It is kept as an object so that the type loads without WPF;
        /// only Bitmap needs WPF.
        /// </summary>
        private object _bitmap;

        internal CreatedImageInfo(int width, int height, float[] pixels, IntRect renderRect)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentOutOfRangeException(nameof(width), $"An image of {width}x{height} pixels is empty.");
            ArgumentNullException.ThrowIfNull(pixels);
            if (pixels.Length != width * height * 4)
                throw new ArgumentException($"{pixels.Length} values are not four a pixel of a {width}x{height} image.", nameof(pixels));

            Width = width;
            Height = height;
            _pixels = pixels;
            _renderRect = renderRect;
        }

        internal int Width { get; }

        internal int Height { get; }

        internal float[] Pixels => _pixels ?? throw new ObjectDisposedException(nameof(CreatedImageInfo));

        public IntRect GetRenderRect() => _renderRect;

        /// <summary>
        /// The image as an 8-bit BGRA bitmap, frozen so that any thread may show it.
        /// </summary>
        public BitmapSource Bitmap
        {
            get
            {
                if (_bitmap is BitmapSource made)
                    return made;

                float[] pixels = Pixels;
                byte[] bytes = new byte[Width * Height * 4];
                for (int i = 0; i < Width * Height; i++)
                {
                    bytes[i * 4] = ToByte(pixels[i * 4 + 2]);
                    bytes[i * 4 + 1] = ToByte(pixels[i * 4 + 1]);
                    bytes[i * 4 + 2] = ToByte(pixels[i * 4]);
                    bytes[i * 4 + 3] = ToByte(pixels[i * 4 + 3]);
                }

                BitmapSource bitmap = BitmapSource.Create(Width, Height, 96, 96, PixelFormats.Bgra32, null, bytes, Width * 4);
                bitmap.Freeze();
                _bitmap = bitmap;
                return bitmap;
            }
        }

        public void Dispose()
        {
            _pixels = null;
            _bitmap = null;
        }

        /// <summary>
        /// A copy of an image the engine handed to a callback.
        /// </summary>
        internal static unsafe CreatedImageInfo Copy(mipl.RenderedData* data)
        {
            float[] pixels = new float[data->Width * data->Height * 4];
            new ReadOnlySpan<float>(data->Data, pixels.Length).CopyTo(pixels);
            return new CreatedImageInfo(data->Width, data->Height, pixels, new IntRect(data->RectX, data->RectY, data->RectWidth, data->RectHeight));
        }

        /// <summary>
        /// A grey copy of a one-channel engine image (a mask: 0 black, 1 white), opaque.
        /// </summary>
        internal static unsafe CreatedImageInfo CopyGrey(mipl.NativeImageBase* image, IntRect renderRect)
        {
            int count = image->Width * image->Height;
            float[] pixels = new float[count * 4];
            for (int i = 0; i < count; i++)
            {
                float value = image->Data[(long)i * image->Channels];
                pixels[i * 4] = value;
                pixels[i * 4 + 1] = value;
                pixels[i * 4 + 2] = value;
                pixels[i * 4 + 3] = 1f;
            }

            return new CreatedImageInfo(image->Width, image->Height, pixels, renderRect);
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }
    }
}
