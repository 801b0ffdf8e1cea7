using System.Windows.Controls;

namespace FenteNo.DAM.Gallery.Views
{
    /// <summary>
    /// Interaction logic for GalleryHeaderView.xaml
    /// </summary>
    public partial class GalleryHeaderView : UserControl
    {
        public GalleryHeaderView()
        {
            InitializeComponent();
        }
    }
}
