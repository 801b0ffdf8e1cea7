/*
 * Page code-behind with no logic of its own; the constructor only builds the XAML-declared visual
 * tree.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Masking
{
    /// <summary>
    /// Interaction logic for AllMasksTabPage.xaml
    /// </summary>
    public partial class AllMasksTabPage : Page
    {
        public AllMasksTabPage()
        {
            InitializeComponent();
        }
    }
}
