using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Images;

namespace Common.Core.Images.Bitmap
{
    /// <summary>
    /// A decoded, frozen preview bitmap. Its controls are made on first use, on the thread that
    /// shows them.
    /// </summary>
    public class BitmapPreviewImage : IPreviewImage
    {
        private BitmapSource _source;
        private IImageControl _uniformImage;
        private IImageControl _uniformToFillImage;

        public BitmapPreviewImage(BitmapSource source)
        {
            _source = source;
        }

        /// <summary>
        /// The preview's bitmap.
        /// </summary>
        public BitmapSource GetData() => _source;

        public BitmapSource Source => _source;

        public IImageControl UniformImage => _uniformImage ??= new BitmapImageControl(_source, Stretch.Uniform);

        public IImageControl UniformToFillImage => _uniformToFillImage ??= new BitmapImageControl(_source, Stretch.UniformToFill);

        /// <summary>
        /// Converts a bitmap that carries its own colour profile to the display's sRGB, once;
        /// false when there is nothing to convert.
        /// </summary>
        public Task<bool> UpdateColorContextAsync()
        {
            if (_source is not BitmapFrame frame || frame.ColorContexts == null || frame.ColorContexts.Count == 0)
            {
                return Task.FromResult(false);
            }

            var converted = new ColorConvertedBitmap(frame, frame.ColorContexts[0], new ColorContext(PixelFormats.Bgra32), PixelFormats.Bgra32);
            converted.Freeze();
            _source = converted;
            _uniformImage = null;
            _uniformToFillImage = null;
            return Task.FromResult(true);
        }
    }
}
