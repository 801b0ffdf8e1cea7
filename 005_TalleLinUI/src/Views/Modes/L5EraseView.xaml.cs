/*
 * Erase mode view that loads its XAML and binds to the view model handed to its constructor.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace TalleLin.UI.Views.Modes
{
    /// <summary>
    /// Interaction logic for L5EraseView.xaml
    /// </summary>
    public partial class L5EraseView : UserControl
    {
        public L5EraseView(INotifyPropertyChanged eraseViewModel)
        {
            InitializeComponent();
            DataContext = eraseViewModel;
        }
    }
}
