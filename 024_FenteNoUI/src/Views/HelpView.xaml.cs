/*
 * Code-behind for a help screen. It takes its view model in the constructor and passes navigation
 * events on to it when the model implements INavigationItem. Focus moves to the FocusHack element
 * each time that element's visibility changes. Both handlers are detached on Unloaded.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.Interfaces;
using TalleLin.Core.Templates.Navigation;

namespace FenteNo.UI.Views
{
    public partial class HelpView : UserControl, IView
    {
        public HelpView(INotifyPropertyChanged dataContext)
        {
            InitializeComponent();
            Unloaded += OnUnloaded;
            FocusHack.IsVisibleChanged += OnIsVisibleChanged;
            DataContext = dataContext;
        }

        object IView.DataContext => DataContext;

        /// <summary>
        /// The work is synchronous, so the task handed back has already completed.
        /// </summary>
        Task IView.OnNavigateToAsync()
        {
            (DataContext as INavigationItem)?.OnNavigateTo();
            return Task.CompletedTask;
        }

        void IView.OnNavigateFrom()
        {
            (DataContext as INavigationItem)?.OnNavigateFrom();
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            FocusHack.Focus();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= OnUnloaded;
            FocusHack.IsVisibleChanged -= OnIsVisibleChanged;
        }
    }
}
