/*
 * Code-behind for a page whose layout and behaviour are all declared in markup, which the
 * constructor loads.
 */
using System.Windows;
using System.Windows.Controls;
namespace TalleLin.UI.Views.RightPanel.Masking
{
    /// <summary>
    /// Interaction logic for BackgroundRemovalTabPage.xaml
    /// </summary>
    public partial class BackgroundRemovalTabPage : Page
    {
        public BackgroundRemovalTabPage()
        {
            InitializeComponent();
        }
    }
}
