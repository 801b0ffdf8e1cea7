using System.Windows.Controls;

namespace TalleLin.UI.Views.LeftPanel.Layers
{
    /// <summary>
    /// Interaction logic for LayersView.xaml
    /// </summary>
    public partial class LayersView : Page
    {
        /// <summary>
        /// Builds the page from its XAML.
        /// </summary>
        public LayersView()
        {
            InitializeComponent();
        }
    }
}
