/*
 * User control for an expandable filter item; the code-behind only loads its XAML layout.
 */
using System.Windows.Controls;

namespace TalleLin.UI.Views.RightPanel.Filters.FilterItems
{
    /// <summary>
    ///     Interaction logic for ExpandableFilterItemView.xaml
    /// </summary>
    public partial class ExpandableFilterItemView : UserControl
    {
        public ExpandableFilterItemView()
        {
            InitializeComponent();
        }
    }
}
