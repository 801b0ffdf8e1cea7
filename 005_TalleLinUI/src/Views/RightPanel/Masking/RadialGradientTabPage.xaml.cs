/*
 * WPF page code-behind; the constructor loads the markup, and no other logic, state or handlers
 * are defined.
 */
using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Masking
{
    /// <summary>
    /// Interaction logic for RadialGradientTabPage.xaml
    /// </summary>
    public partial class RadialGradientTabPage : Page
    {
        public RadialGradientTabPage()
        {
            InitializeComponent();
        }
    }
}
