using System.Windows.Controls;

namespace TalleLin.UI.Views
{
    /// <summary>
    /// Interaction logic for ImageActionsView.xaml
    /// </summary>
    public partial class ImageActionsView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML holding the more toggle.
        /// </summary>
        public ImageActionsView()
        {
            InitializeComponent();
        }
    }
}
