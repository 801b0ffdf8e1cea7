#nullable disable
using System.Windows.Controls;

namespace TalleLin.UI.Views.Onboarding
{
    /// <summary>
    /// Interaction logic for ToolTipsView.xaml
    /// </summary>
    public partial class ToolTipsView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; its content and behaviour come from the markup.
        /// </summary>
        public ToolTipsView()
        {
            InitializeComponent();
        }
    }
}
