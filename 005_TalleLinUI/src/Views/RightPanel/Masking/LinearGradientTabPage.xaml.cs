/*
 * WPF page whose constructor only loads its markup; any behaviour comes from the XAML and its
 * bindings.
 */
using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Masking
{
    /// <summary>
    /// Interaction logic for LinearGradientTabPage.xaml
    /// </summary>
    public partial class LinearGradientTabPage : Page
    {
        public LinearGradientTabPage()
        {
            InitializeComponent();
        }
    }
}
