/*
 * Code-behind for a page that only initialises its XAML content; nothing here holds state or
 * handles events.
 */
using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Masking
{
    /// <summary>
    /// Interaction logic for PortraitBackgroundTabPage.xaml
    /// </summary>
    public partial class PortraitBackgroundTabPage : Page
    {
        public PortraitBackgroundTabPage()
        {
            InitializeComponent();
        }
    }
}
