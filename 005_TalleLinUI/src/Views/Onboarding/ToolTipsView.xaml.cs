#nullable disable
using System.Windows.Controls;
using TalleLin.UI.Views.Controls.DrawingCanvas;
using TalleLin.UI.Views.Controls.RadialGradientCanvas;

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
