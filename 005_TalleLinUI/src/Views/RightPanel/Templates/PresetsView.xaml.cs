/*
 * Passes navigation into and out of this view on to its DataContext when that object implements
 * INavigationItem; otherwise the calls do nothing.
 */
using System.Windows.Controls;
using Common.Infrastructure.Interfaces;
using TalleLin.Core.Templates.Navigation;
using System.Threading.Tasks;

namespace TalleLin.UI.Views.RightPanel.Templates
{
    /// <summary>
    /// Interaction logic for PresetsView.xaml
    /// </summary>
    public partial class PresetsView : UserControl, IView
    {
        public PresetsView()
        {
            InitializeComponent();
        }

        Task IView.OnNavigateToAsync()
        {
            (DataContext as INavigationItem)?.OnNavigateTo();

            return Task.CompletedTask;
        }

        void IView.OnNavigateFrom()
        {
            (DataContext as INavigationItem)?.OnNavigateFrom();
        }

        /// <summary>
        /// The explicit implementation returns the element's DataContext; the ! only quiets the
        /// nullable warning and adds no check.
        /// </summary>
        object IView.DataContext => DataContext!;
    }
}
