using System.Windows.Controls;

namespace TalleLin.UI.Views
{
    /// <summary>
    /// The main window's content; its data context is the MainContentViewModel, whose current
    /// view (the module navigated to) it shows.
    /// </summary>
    public partial class MainContentView : UserControl
    {
        public MainContentView()
        {
            InitializeComponent();
        }
    }
}
