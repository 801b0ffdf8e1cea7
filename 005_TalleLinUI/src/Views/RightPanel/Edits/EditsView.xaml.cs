/*
 * Page code-behind that only loads the edits page layout defined in XAML, with no further logic.
 */
#nullable disable
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TalleLin.UI.Views.RightPanel.Edits
{
    /// <summary>
    /// Interaction logic for EditsView.xaml
    /// </summary>
    public partial class EditsView : Page
    {
        public EditsView()
        {
            this.InitializeComponent();
        }
    }
}
