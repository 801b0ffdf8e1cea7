using System.Windows;
using System.Windows.Controls;
using Common.Core.Interfaces.ImageView;

namespace Common.Brush.Views
{
    /// <summary>
    /// The screen of the paint brush tool: it shows the image view the brush paints on while the
    /// tool is open, and lets it go when the tool closes so the next screen can show it.
    /// </summary>
    public class BrushView : UserControl
    {
        private readonly IImageView _imageView;

        public BrushView(IImageView imageView)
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
