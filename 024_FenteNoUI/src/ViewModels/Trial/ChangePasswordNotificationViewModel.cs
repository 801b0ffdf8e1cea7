/*
 * Backs the notice that the password must be changed. Navigating to it or away from it sets
 * IsShown, so the view can tell when it is on screen, and Close hands off to the navigation
 * manager.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Managers;
using Common.MVVM;
using Prism.Commands;

namespace FenteNo.UI.ViewModels.Trial
{
    /// <summary>
    /// The notice that the password has to be changed. Closing it goes to the sign-in screen.
    /// </summary>
    public class ChangePasswordNotificationViewModel : ObservableItem, INavigateAware
    {
        private readonly INavigationManager _navigationManager;
        private bool _isShown;
        private DelegateCommand _close;

        public ChangePasswordNotificationViewModel(INavigationManager navigationManager)
        {
            _navigationManager = navigationManager;
        }

        public bool IsShown
        {
            get => _isShown;
            private set => SetProperty(ref _isShown, value);
        }

        /// <summary>
        /// The command is created on first read and kept after that. The lambda discards whatever
        /// NavigateToModuleAsync returns, so running the command does not wait for the navigation
        /// to finish.
        /// </summary>
        public DelegateCommand Close => _close ??= new DelegateCommand(() => _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.SignInView));

        public void OnNavigateTo()
        {
            IsShown = true;
        }

        public void OnNavigateFrom()
        {
            IsShown = false;
        }
    }
}
