using System.Windows;
using System.Windows.Controls;
using FenteNo.DAM.Gallery.ViewModels;


namespace FenteNo.DAM.Gallery.Views
{
    /// <summary>
    /// Interaction logic for GalleryView.xaml
    /// </summary>
    public partial class GalleryView : UserControl
    {
        public GalleryView()
        {
            InitializeComponent();
            GalleryScrollViewer.SizeChanged += OnSizeChanged;
        }

        /// <summary>
        /// The gallery lays its tiles out to the size it is given.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (DataContext is GalleryViewModel viewModel)
            {
                viewModel.Sizes.GalleryWidth = e.NewSize.Width;
                viewModel.Sizes.GalleryHeight = e.NewSize.Height;
            }
        }
    }
}
