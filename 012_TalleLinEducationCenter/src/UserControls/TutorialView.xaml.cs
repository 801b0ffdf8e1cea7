/*
 * Code-behind for the tutorial view; it only loads the view's XAML.
 */
using System.Windows.Controls;

namespace TalleLin.EducationCenter.UserControls
{
    public partial class TutorialView : UserControl
    {
        public TutorialView()
        {
            InitializeComponent();
        }
    }
}
