/*
 * Page code-behind that only loads the tools page layout from XAML; its content and bindings live
 * there.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TalleLin.Core.Templates.Navigation;

namespace TalleLin.UI.Views.RightPanel.Edits
{
    /// <summary>
    /// Interaction logic for ToolsView.xaml
    /// </summary>
    public partial class ToolsView : Page
    {
        public ToolsView()
        {
            this.InitializeComponent();
        }
    }
}
