/*
 * Page code-behind that only loads the info page layout from XAML; everything it shows is defined
 * there.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TalleLin.Core.Templates.Navigation;

namespace TalleLin.UI.Views.RightPanel.Edits
{
    /// <summary>
    ///     Interaction logic for InfoView.xaml
    /// </summary>
    public partial class InfoView : Page
    {
        public InfoView()
        {
            this.InitializeComponent();
        }
    }
}
