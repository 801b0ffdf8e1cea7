/*
 * Code-behind for the left panel, a user control that serves as a navigable view. When its frame
 * has loaded, the frame goes to the view model's loaded command, and entering or leaving the panel
 * is passed on to the data context whenever it implements INavigationItem. The view holds no state
 * of its own, and a data context of another type simply gets no navigation calls.
 */
#nullable disable
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Common.Infrastructure.Interfaces;
using TalleLin.Core.Templates.Navigation;
using TalleLin.UI.Views.RightPanel.Templates;
using TalleLin.UI.ViewModels.LeftPanel;
using TalleLin.UI.ViewModels.LeftPanel.Layers;

namespace TalleLin.UI.Views.LeftPanel
{
    /// <summary>
    /// Interaction logic for LeftPanelView.xaml
    /// </summary>
    public partial class LeftPanelView : UserControl, IView
    {
        public LeftPanelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the frame that shows the layers pages to the view model, which navigates it back.
        /// </summary>
        private void OnFrameLoaded(object sender, RoutedEventArgs e)
        {
            (DataContext as LeftPanelViewModel)?.LoadedCommand.Execute(MainFrame);
        }

        Task IView.OnNavigateToAsync()
        {
            if (DataContext is INavigationItem navigationItem)
                navigationItem.OnNavigateTo();

            return Task.CompletedTask;
        }

        void IView.OnNavigateFrom()
        {
            if (DataContext is INavigationItem navigationItem)
                navigationItem.OnNavigateFrom();
        }
    }
}
