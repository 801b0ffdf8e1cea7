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
    }
}
