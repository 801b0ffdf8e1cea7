/*
 * Code-behind for an alternative login screen that only loads its markup.
 */
using System.Windows.Controls;

namespace FenteNo.UI.Views
{
    public partial class LoginViewCN : UserControl
    {
        public LoginViewCN()
        {
            InitializeComponent();
        }
    }
}
