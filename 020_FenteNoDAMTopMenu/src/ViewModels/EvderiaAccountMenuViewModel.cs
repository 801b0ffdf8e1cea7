/*
 * Drives the account menu. It exposes the signed-in user name and a logged-in flag for binding,
 * plus commands that open account web pages or sign out. Sign-out goes to the shared files command
 * manager, and that command's own CanExecute decides whether sign-out is available. The base
 * class's MenuSelectedCommand calls RaiseCommandsCanExecute, so availability is checked again each
 * time the menu is selected. Login state comes from license checker user changes and from the
 * logout event.
 */
using Common.Infrastructure.Mediators;
using Prism.Commands;
using Prism.Events;
using Unity;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.CommandManagers;
using FenteNo.DAM.Core.Models.Projects;

namespace FenteNo.DAM.TopMenu.ViewModels
{
    public class EvderiaAccountMenuViewModel : MenuViewModelBase
    {
        #region  Data

        /// <summary>
        /// Taken once from the common command mediator container in the constructor; both execute
        /// and can-execute for sign-out go through its AccountSignOut command.
        /// </summary>
        private FilesCommandManager _commonFileCommands;
        private string _userName;
        /// <summary>
        /// Stays false until a UserChanged event delivers a non-empty name; the logout event turns
        /// it off again but does not clear UserName.
        /// </summary>
        private bool _isUserLoggedIn;
        #endregion

        #region Properties

        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        public bool IsUserLoggedIn
        {
            get => _isUserLoggedIn;
            set => SetProperty(ref _isUserLoggedIn, value);
        }
        #endregion

        #region Unity injections

        [Unity.Dependency]
        public IOnlineUrls OnlineUrls { get; init; }
        #endregion
        #region Constructor
        /// <summary>
        /// The base constructor has already resolved the injected properties, so EventAggregator
        /// and LicenseChecker can be used here. The logout subscription passes false, so Prism
        /// keeps only a weak reference to this view model.
        /// </summary>
        public EvderiaAccountMenuViewModel(ProjectsStorage projectsStorage) : base(projectsStorage)
        {
            _commonFileCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;

            EventAggregator.GetEvent<EvderiaAccountLogout>().Subscribe(OnLogout, ThreadOption.UIThread, false);
            LicenseChecker.UserChanged += OnUserNameChanged;
        }

        #endregion
        #region Commands

        private DelegateCommand _userNameCommand;
        /// <summary>
        /// Each command is created on first read and the same instance is returned afterwards; only
        /// sign-out has a can-execute check.
        /// </summary>
        public DelegateCommand UserNameCommand => _userNameCommand ?? (_userNameCommand = new DelegateCommand(UserNameExecute));


        private DelegateCommand _signOutCommand;
        public DelegateCommand SignOutCommand => _signOutCommand ?? (_signOutCommand = new DelegateCommand(SignOutExecute, SignOutCanExecute));


        private DelegateCommand _mySoftwareCommand;
        public DelegateCommand MySoftwareCommand => _mySoftwareCommand ?? (_mySoftwareCommand = new DelegateCommand(MySoftwareExecute));


        private DelegateCommand _mySettingsCommand;
        public DelegateCommand MySettingsCommand => _mySettingsCommand ?? (_mySettingsCommand = new DelegateCommand(MySettingsExecute));


        private DelegateCommand _contactEvderiaCommand;
        public DelegateCommand ContactEvderiaCommand => _contactEvderiaCommand ?? (_contactEvderiaCommand = new DelegateCommand(ContactEvderiaExecute));


        /// <summary>
        /// Sign-out is the only command with a can-execute condition, so it is the only one that
        /// needs refreshing.
        /// </summary>
        protected override void RaiseCommandsCanExecute()
        {
            SignOutCommand.RaiseCanExecuteChanged();
        }

        private void SignOutExecute()
        {
            _commonFileCommands.AccountSignOut.Execute();
        }

        private bool SignOutCanExecute()
        {
            return _commonFileCommands.AccountSignOut.CanExecute();
        }

        private void UserNameExecute()
        {
            UrlManager.OpenUrl(OnlineUrls.MenuAccountQuickAccess);
        }


        private void MySoftwareExecute()
        {
            UrlManager.OpenUrl(OnlineUrls.MenuAccountMySoftware);
        }

        private void MySettingsExecute()
        {
            UrlManager.OpenUrl(OnlineUrls.MenuAccountMySettings);
        }

        private void ContactEvderiaExecute()
        {
            UrlManager.OpenUrl(OnlineUrls.MenuAccountContactEvderia);
        }
        #endregion

        #region Events handlers
        private void OnUserNameChanged(string userName)
        {
            UserName = userName;
            // Example: a null or empty name marks the user as logged out, while any non-empty name
            // marks them as logged in.
            IsUserLoggedIn = !string.IsNullOrEmpty(UserName);
        }

        private void OnLogout()
        {
            IsUserLoggedIn = false;
        }
        #endregion
    }
}
