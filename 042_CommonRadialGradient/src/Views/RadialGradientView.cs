using System.Windows;
using System.Windows.Controls;
using Common.Core.Interfaces.ImageView;

namespace Common.RadialGradient.Views
{
    /// <summary>
    /// The screen of the radial gradient tool: it shows the image view the gradient is drawn on
    /// while the tool is open, and lets it go when the tool closes so the next screen can show it.
    /// </summary>
    public class RadialGradientView : UserControl
    {
        private readonly IImageView _imageView;

        public RadialGradientView(IImageView imageView)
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
