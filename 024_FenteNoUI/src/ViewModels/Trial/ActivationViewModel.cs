using Common.Core.Interfaces;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Prism.Commands;

namespace FenteNo.UI.ViewModels.Trial
{
    /// <summary>
    /// The activation screen; the only way past it is an activation that the licence checker accepts.
    /// </summary>
    public class ActivationViewModel : ObservableItem, INavigateAware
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
