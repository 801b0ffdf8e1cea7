/*
 * Page code-behind that adds nothing beyond loading its XAML tree in the constructor; layout and
 * bindings live in markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Masking
{
    /// <summary>
    /// Interaction logic for LuminosityTabPage.xaml
    /// </summary>
    public partial class LuminosityTabPage : Page
    {
        public LuminosityTabPage()
        {
            InitializeComponent();
        }
    }
}
