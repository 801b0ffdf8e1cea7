using System.Windows;
using System.Windows.Controls;
using Common.Core.Interfaces.ImageView;

namespace Common.UI.Controls
{
    /// <summary>
    /// The screen of a tool that works on the image: it shows the image view while the tool is
    /// open, and lets it go when the tool closes so the next screen can show it.
    /// </summary>
    public class ImageToolView : UserControl
    {
        private readonly IImageView _imageView;

        public ImageToolView(IImageView imageView)
        {
            _imageView = imageView;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Content = _imageView;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Content = null;
        }
    }
}
