/*
 * Code-behind for a WPF page whose content and bindings all come from its XAML, loaded by
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Masking
{
    /// <summary>
    /// Interaction logic for AiSmartSelectionTabPage.xaml
    /// </summary>
    public partial class AiSmartSelectionTabPage : Page
    {
        public AiSmartSelectionTabPage()
        {
            InitializeComponent();
        }
    }
}
