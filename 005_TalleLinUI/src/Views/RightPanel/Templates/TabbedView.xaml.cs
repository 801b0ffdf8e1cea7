using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Templates
{
    /// <summary>
    /// Interaction logic for TabbedView.xaml
    /// </summary>
    public partial class TabbedView : UserControl
    {
        /// <summary>
        /// Code-behind only; the tabbed layout is defined entirely in the XAML.
        /// </summary>
        public TabbedView()
        {
            InitializeComponent();
        }
    }
}
