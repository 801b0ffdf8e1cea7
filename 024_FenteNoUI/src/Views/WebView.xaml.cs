using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using Common.Infrastructure.Interfaces;
using TalleLin.Core.Templates.Navigation;

namespace FenteNo.UI.Views
{
    /// <summary>
    /// Hosts a promo page (membership, referral) over the main window; its view model comes with
    /// it.
    /// </summary>
    public partial class WebView : UserControl, IView
    {
        public WebView(INotifyPropertyChanged dataContext)
        {
            InitializeComponent();
            DataContext = dataContext;
        }

        object IView.DataContext => DataContext;

        Task IView.OnNavigateToAsync()
        {
            (DataContext as INavigationItem)?.OnNavigateTo();
            return Task.CompletedTask;
        }

        void IView.OnNavigateFrom()
        {
            (DataContext as INavigationItem)?.OnNavigateFrom();
        }
    }
}
