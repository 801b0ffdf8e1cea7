using System.Windows.Controls;

namespace TalleLin.UI.Views
{
    /// <summary>
    /// Interaction logic for DragDropPhotosView.xaml
    /// </summary>
    public partial class DragDropPhotosView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML holding the import buttons.
        /// </summary>
        public DragDropPhotosView()
        {
            InitializeComponent();
        }
    }
}
