/*
 * Backs the overdue-subscription notice. Navigation sets IsShown for the view, and Close chooses
 * where to go by asking the licence checker at the moment of closing, not when the notice opened.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.Web.Licensing;
using Prism.Commands;

namespace FenteNo.UI.ViewModels.Trial
{
    /// <summary>
    /// The overdue-subscription notice. Closing it goes on to the first screen while the user
    /// holds a licence; without one it closes the program.
    /// </summary>
    public class SubscriptionOverdueViewModel : ObservableItem, INavigateAware
    {
        private readonly INavigationModel _navigationModel;
        private readonly ILicenseChecker _licenseChecker;
        private bool _isShown;
        private DelegateCommand _close;

        public SubscriptionOverdueViewModel(INavigationModel navigationModel, ILicenseChecker licenseChecker)
        {
            _navigationModel = navigationModel;
            _licenseChecker = licenseChecker;
        }

        public bool IsShown
        {
            get => _isShown;
            private set => SetProperty(ref _isShown, value);
        }

        /// <summary>
        /// The command is built once on first read, and the same instance is handed to every
        /// binding.
        /// </summary>
        public DelegateCommand Close => _close ??= new DelegateCommand(CloseExecute);

        public void OnNavigateTo()
        {
            IsShown = true;
        }

        public void OnNavigateFrom()
        {
            IsShown = false;
        }

        private void CloseExecute()
        {
            // The licence is checked again at each Close, so a licence gained while the notice was
            // shown lets the user go on.
            if (_licenseChecker.IsUserHasLicense())
            {
                _navigationModel.SetFirstActivatedView();
            }
            else
            {
                // This runs the file menu's shared Close command directly, the same command the
                // sign-in and activation screens bind to.
                CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.Execute();
            }
        }
    }
}
