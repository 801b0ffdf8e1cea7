/*
 * Dialog window whose code-behind only loads its markup-defined layout.
 */
using System.Windows;

namespace FenteNo.UI.Views
{
    public partial class ReloadImageDialog : Window
    {
        public ReloadImageDialog()
        {
            InitializeComponent();
        }
    }
}
