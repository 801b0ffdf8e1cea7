/*
 * Code-behind for the change-password view that only loads its markup.
 */
using System.Windows.Controls;

namespace FenteNo.UI.Views.Trial
{
    public partial class ChangePasswordView : UserControl
    {
        public ChangePasswordView()
        {
            InitializeComponent();
        }
    }
}
