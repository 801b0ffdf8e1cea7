using System.Windows.Media.Imaging;
using Common.Core.Images.Bitmap;
using Common.Infrastructure.Images;

namespace Common.Core.Images.Base
{
    /// <summary>
    /// Previews of images already decoded (kept out of IPreviewImageFactory, whose callers need
    /// no WPF types).
    /// </summary>
    public static class PreviewImageFactoryExtensions
    {
        /// <summary>
        /// The preview of the decoded frame, frozen so any thread may show it.
        /// </summary>
        public static IPreviewImage CreatePreview(this IPreviewImageFactory previewImageFactory, BitmapFrame frame)
        {
            if (frame.CanFreeze)
            {
                frame.Freeze();
            }
            return new BitmapPreviewImage(frame);
        }
    }
}
