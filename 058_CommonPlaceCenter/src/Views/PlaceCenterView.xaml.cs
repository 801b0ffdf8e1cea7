using System.Windows;
using System.Windows.Controls;
using Common.Core.Interfaces.ImageView;

namespace Common.PlaceCenter.Views
{
    /// <summary>
    /// The screen on which the effect's centre is placed: it shows the image view the tool works on while the tool is open, and lets it
    /// go when the tool closes so the next screen can show it.
    /// </summary>
    public partial class PlaceCenterView : UserControl
    {
        private readonly IImageView _imageView;

        public PlaceCenterView(IImageView imageView)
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
