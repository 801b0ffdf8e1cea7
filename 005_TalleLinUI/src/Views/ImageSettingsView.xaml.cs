using System.Windows.Controls;

namespace TalleLin.UI.Views
{
    /// <summary>
    /// Interaction logic for ImageSettingsView.xaml
    /// </summary>
    public partial class ImageSettingsView : UserControl
    {
        /// <summary>
        /// Code-behind only loads XAML; the zoom popup follows ZoomButton's checked state.
        /// </summary>
        public ImageSettingsView()
        {
            InitializeComponent();
        }
    }
}
