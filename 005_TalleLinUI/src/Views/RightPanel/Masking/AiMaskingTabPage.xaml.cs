using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Masking
{
    /// <summary>
    /// Interaction logic for AiMaskingTabPage.xaml
    /// </summary>
    public partial class AiMaskingTabPage : Page
    {
        public AiMaskingTabPage()
        {
            // Code-behind only; the AI masking tab is defined in the XAML.
            InitializeComponent();
        }
    }
}
