using System.Windows;
using System.Windows.Controls;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;

namespace Common.SunRays.Views
{
    /// <summary>
    /// The screen of the sun rays tool: it shows the image view the tool works on while the tool is open, and lets it
    /// go when the tool closes so the next screen can show it.
    /// </summary>
    public partial class SunRaysView : UserControl
    {
        private readonly IImageView _imageView;

        public SunRaysView(IImageView imageView, IRenderManager renderManager)
        {
            InitializeComponent();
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
