using System.Windows.Controls;

namespace TalleLin.UI.Views.LeftPanel.Layers
{
    /// <summary>
    /// Interaction logic for LayerBlendModeView.xaml
    /// </summary>
    public partial class LayerBlendModeView : UserControl
    {
        /// <summary>
        /// Builds the blend mode view from its XAML.
        /// </summary>
        public LayerBlendModeView()
        {
            InitializeComponent();
        }
    }
}
