/*
 * Trial screen code-behind that loads its markup and binds it to the view model passed in.
 */
using System.Windows.Controls;
using Common.MVVM;

namespace FenteNo.UI.Views.Trial
{
    public partial class TrialView : UserControl
    {
        public TrialView(ObservableItem viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
