using Common.Core.Interfaces;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Prism.Commands;

namespace FenteNo.UI.ViewModels.Account
{
    /// <summary>
    /// The sign-in screen, shown while there is no licence; the only way past it is a sign-in that the
    /// licence checker accepts.
    /// </summary>
    public class AccountLoginViewModel : ObservableItem, INavigateAware
    {
        private bool _isShown;

        public bool IsShown
        {
            get => _isShown;
            private set => SetProperty(ref _isShown, value);
        }

        public void OnNavigateTo()
        {
            IsShown = true;
        }

        public void OnNavigateFrom()
        {
            IsShown = false;
        }

        /// <summary>
        /// Closing this screen closes the program, through the same command as the file menu's
        /// Close.
        /// </summary>
        public DelegateCommand Close => CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.ToDelegateCommand();
    }
}
