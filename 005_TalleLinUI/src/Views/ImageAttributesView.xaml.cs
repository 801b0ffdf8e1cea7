using System.Windows.Controls;

namespace TalleLin.UI.Views
{
    /// <summary>
    /// Interaction logic for ImageAttributesView.xaml
    /// </summary>
    public partial class ImageAttributesView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the bindings are in the markup.
        /// </summary>
        public ImageAttributesView()
        {
            InitializeComponent();
        }
    }
}
