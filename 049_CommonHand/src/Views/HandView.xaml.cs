using System.Windows.Controls;
using Common.Hand.ViewModels;

namespace Common.Hand.Views
{
    /// <summary>
    /// Hosts the shared image view for a module; the view model decides how the image view works
    /// while the module is shown.
    /// </summary>
    public partial class HandView : UserControl
    {
        public HandView(HandViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // The image view is one element shared by every module's view, so it is held only
            // while this view is on screen.
            Loaded += (sender, args) => ImageHost.Content = viewModel.ImageView;
            Unloaded += (sender, args) => ImageHost.Content = null;
        }
    }
}
