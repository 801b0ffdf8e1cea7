/*
 * Clone stamp mode view that loads its XAML and uses the view model passed in as its binding data
 * context.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace TalleLin.UI.Views.Modes
{
    /// <summary>
    /// Interaction logic for L5CloneStampView.xaml
    /// </summary>
    public partial class L5CloneStampView : UserControl
    {
        public L5CloneStampView(INotifyPropertyChanged cloneStampViewModel)
        {
            InitializeComponent();
            DataContext = cloneStampViewModel;
        }
    }
}
