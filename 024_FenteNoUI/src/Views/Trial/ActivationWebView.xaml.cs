/*
 * Code-behind for the activation web view that only loads its markup.
 */
using System.Windows.Controls;

namespace FenteNo.UI.Views.Trial
{
    public partial class ActivationWebView : UserControl
    {
        public ActivationWebView()
        {
            InitializeComponent();
        }
    }
}
