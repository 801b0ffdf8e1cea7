using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Masking
{
    /// <summary>
    /// Interaction logic for BrushTabPage.xaml
    /// </summary>
    public partial class BrushTabPage : Page
    {
        public BrushTabPage()
        {
            // Code-behind only; the brush tab is defined in the XAML.
            InitializeComponent();
        }
    }
}
