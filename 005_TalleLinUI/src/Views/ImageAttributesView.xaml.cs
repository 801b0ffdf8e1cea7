using System.Windows.Controls;

namespace TalleLin.UI.Views
{
    /// <summary>
    /// Interaction logic for ImageAttributesView.xaml
    /// </summary>
    public partial class ImageAttributesView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the layout is an empty grid.
        /// </summary>
        public ImageAttributesView()
        {
            InitializeComponent();
        }
    }
}
