using System.Windows;
using System.Windows.Controls;
using FenteNo.DAM.Gallery.ViewModels;

namespace FenteNo.DAM.Gallery.Views
{
    /// <summary>
    /// Interaction logic for HorizontalStripeView.xaml
    /// </summary>
    public partial class HorizontalStripeView : UserControl
    {
        public HorizontalStripeView()
        {
            InitializeComponent();
            StripeScrollViewer.SizeChanged += OnSizeChanged;
        }

        /// <summary>
        /// The stripe lays its tiles out to the size it is given.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (DataContext is GalleryViewModel viewModel)
            {
                viewModel.Sizes.StripeWidth = e.NewSize.Width;
                viewModel.Sizes.StripeHeight = e.NewSize.Height;
            }
        }
    }
}
