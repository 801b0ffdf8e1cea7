/*
 * Code-behind for the licenses view that only loads its markup.
 */
using System.Windows.Controls;

namespace FenteNo.UI.Views.Trial
{
    public partial class LicensesView : UserControl
    {
        public LicensesView()
        {
            InitializeComponent();
        }
    }
}
