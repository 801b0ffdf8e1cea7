/*
 * Shared base for the top menu view models. It holds bindable enable flags for each menu and for
 * the items that need a project. SetMenuState recomputes these flags from one on/off state, the
 * current navigation module and whether ProjectsStorage holds any projects. The constructor
 * resolves injected services, subscribes to navigation, trial and search-dialog events, copies
 * environment and license flags, and then disables every menu except Help. A trial change enables
 * the menus unless the onboarding flag is set, the search dialog toggles them, and navigation to
 * Welcome, Onboarding or SingleEntry disables them.
 */
using System;
using Common.Infrastructure.ApplicationEnvironment;
using Common.MVVM;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Mediators;
using Unity;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Web.Licensing;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Models.Projects;

namespace FenteNo.DAM.TopMenu.ViewModels
{
    public abstract class MenuViewModelBase : ObservableItem
    {
        #region Commands
        private DelegateCommand _menuSelectedCommand;
        public DelegateCommand MenuSelectedCommand
        {
            get
            {
                // Executing this command only refreshes the subclass's command availability
                // through RaiseCommandsCanExecute; it is created on first read and reused
                // afterwards.
                return _menuSelectedCommand ?? (_menuSelectedCommand = new DelegateCommand(RaiseCommandsCanExecute));
            }
        }
        #endregion

        #region  Data

        // IOC COntainer mediators
        protected IDAMCommandMediatorContainer _damMediatorContainer;
        protected ICommonCommandMediatorContainer _commonMediatorContainer;

        /// <summary>
        /// Used only to test whether at least one project exists when computing the
        /// project-dependent flags.
        /// </summary>
        protected readonly ProjectsStorage _projectsStorage;

        /// <summary>
        /// Set from outside through SetOnboardingState; in this class it is read only by
        /// OnTrialChanged, to keep a trial change from enabling the menus.
        /// </summary>
        protected bool _isOnboarding;

        #region Menus state
        private bool _isPluginMode;
        private bool _fileMenuEnable;
        private bool _imageMenuEnable;
        private bool _editMenuEnable;
        private bool _viewMenuEnable;
        private bool _libraryMenuEnable;
        private bool _windowMenuEnable;
        private bool _helpMenuEnable;
        private bool _purchaseVisible;
        private bool _pluginsMenuEnable;

        private bool _isInProjectsFileMenuItemsEnabled;
        private bool _isInProjectsImageMenuItemsEnabled;
        private bool _isInProjectsViewMenuItemsEnabled;
        private bool _isAddImagesToProjectEnabled;
        private bool _isExportEnabled;
        private bool _isWindowsStore;
        private bool _isLiteVersion;
        private bool _isPluginOnlyMode;
        private bool _isRawJpgPairsEnabled;
        private bool _isChineseVersion;
        private bool _isLightroomPlugin;
        #endregion
        #endregion

        #region Properties

        #region Menus state
        public bool IsPluginMode
        {
            get => _isPluginMode;
            set
            {
                SetProperty(ref _isPluginMode, value);
            }
        }

        public bool IsLightroomPlugin
        {
            get => _isLightroomPlugin;
            // Private setter: assigned once in the constructor from PluginHelper and never
            // refreshed afterwards.
            private set
            {
                SetProperty(ref _isLightroomPlugin, value);
            }
        }

        public bool IsPluginOnlyMode
        {
            get => _isPluginOnlyMode;
            set => SetProperty(ref _isPluginOnlyMode, value);
        }

        public bool PurchaseVisible
        {
            get => _purchaseVisible;
            set => SetProperty(ref _purchaseVisible, value);
        }
        public bool PluginsMenuEnable
        {
            get => _pluginsMenuEnable;
            set => SetProperty(ref _pluginsMenuEnable, value);
        }

        public bool FileMenuEnable
        {
            get => _fileMenuEnable;
            set => SetProperty(ref _fileMenuEnable, value);
        }

        public bool ImageMenuEnable
        {
            get => _imageMenuEnable;
            set => SetProperty(ref _imageMenuEnable, value);
        }

        public bool EditMenuEnable
        {
            get => _editMenuEnable;
            set => SetProperty(ref _editMenuEnable, value);
        }

        public bool ViewMenuEnable
        {
            get => _viewMenuEnable;
            set => SetProperty(ref _viewMenuEnable, value);
        }

        public bool LibraryMenuEnable
        {
            get => _libraryMenuEnable;
            set => SetProperty(ref _libraryMenuEnable, value);
        }

        public bool WindowMenuEnable
        {
            get => _windowMenuEnable;
            set => SetProperty(ref _windowMenuEnable, value);
        }

        public bool HelpMenuEnable
        {
            get => _helpMenuEnable;
            set => SetProperty(ref _helpMenuEnable, value);
        }

        public bool IsInProjectsFileMenuItemsEnabled
        {
            get => _isInProjectsFileMenuItemsEnabled;
            set => SetProperty(ref _isInProjectsFileMenuItemsEnabled, value);
        }

        public bool IsInProjectsImageMenuItemsEnabled
        {
            get => _isInProjectsImageMenuItemsEnabled;
            set => SetProperty(ref _isInProjectsImageMenuItemsEnabled, value);
        }

        public bool IsInProjectsViewMenuItemsEnabled
        {
            get => _isInProjectsViewMenuItemsEnabled;
            set => SetProperty(ref _isInProjectsViewMenuItemsEnabled, value);
        }

        public bool IsAddImagesToProjectEnabled
        {
            get => _isAddImagesToProjectEnabled;
            set => SetProperty(ref _isAddImagesToProjectEnabled, value);
        }

        public bool IsExportEnabled
        {
            get => _isExportEnabled;
            set => SetProperty(ref _isExportEnabled, value);
        }

        public bool IsWindowsStore
        {
            get => _isWindowsStore;
            set => SetProperty(ref _isWindowsStore, value);
        }

        public bool IsLiteVersion
        {
            get => _isLiteVersion;
            set => SetProperty(ref _isLiteVersion, value);
        }

        public bool IsChineseVersion
        {
            get => _isChineseVersion;
            set => SetProperty(ref _isChineseVersion, value);
        }

        public bool IsRawJpgPairsEnabled
        {
            get => _isRawJpgPairsEnabled;
            set => SetProperty(ref _isRawJpgPairsEnabled, value);
        }
        #endregion

        #region Unity injections

        /// <summary>
        /// The constructor reads these injected properties right after
        /// IOContainer.ResolveDependencies(this), so that call has to stay first.
        /// </summary>
        [Dependency]
        public IEventAggregator EventAggregator { get; init; }

        [Dependency]
        public IPluginHelper PluginHelper { get; init; }

        [Dependency]
        public IApplicationInfo ApplicationInfo { get; init; }

        [Dependency]
        public ILicenseChecker LicenseChecker { get; init; }
        #endregion

        #endregion

        #region Constructor
        protected MenuViewModelBase(ProjectsStorage projectsStorage)
        {

            // Must come first, because every later line here and the subclass constructor read the
            // injected properties.
            IOContainer.ResolveDependencies(this);

            _damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            _commonMediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _projectsStorage = projectsStorage;
            // Subscribe on events
            EventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
            // Passing true makes Prism hold a strong reference, so this subscription keeps the
            // view model reachable; the navigation and search-dialog subscriptions hold only weak
            // references.
            EventAggregator.GetEvent<Common.Infrastructure.Events.LicenseEvents.TrialChanged>().Subscribe(OnTrialChanged, ThreadOption.UIThread, true);
            EventAggregator.GetEvent<SearchDialogVisibilityChanged>().Subscribe(OnSearchDialogVisibilityChanged, ThreadOption.UIThread, false);

            // These flags are snapshots taken once; only the lite-version and plugin-only flags
            // are updated later, through the license checker events subscribed below.
            IsPluginMode = PluginHelper.IsPluginMode;
            IsLightroomPlugin = PluginHelper.IsLightroomPlugin;
            IsWindowsStore = ApplicationInfo.IsWindowsStore;
            IsLiteVersion = LicenseChecker.IsLiteVersion;
            IsPluginOnlyMode = LicenseChecker.IsPluginOnlyVersion;
            IsChineseVersion = ApplicationInfo.IsChineseVersion;
            // Starting state: every menu except Help is disabled until a trial change or a hidden
            // search dialog enables them.
            SetMenuState(false);
            LicenseChecker.IsLiteVersionChanged += OnIsLiteVersionChanged;
            LicenseChecker.UserChanged += OnUserChanged;
        }
        #endregion

        public void SetOnboardingState(bool state)
        {
            _isOnboarding = state;
        }

        #region Events handlers
        /// <summary>
        /// Showing the search dialog passes false and disables the menus; hiding it passes true and
        /// enables them again.
        /// </summary>
        private void OnSearchDialogVisibilityChanged(bool isSearchDialogVisible)
        {
            SetMenuState(!isSearchDialogVisible);
        }

        /// <summary>
        /// Example: state true in Loupe with no projects leaves the menus enabled but turns off the
        /// in-project items, export and add-images, and the same call with one project turns them
        /// on. Outside Loupe and Detailed, the in-project items and export simply follow state.
        /// </summary>
        private void SetMenuState(bool state)
        {
            FileMenuEnable = state;
            ImageMenuEnable = state;
            EditMenuEnable = state;
            ViewMenuEnable = state;
            LibraryMenuEnable = state;
            WindowMenuEnable = state;
            PluginsMenuEnable = state;
            // Help stays enabled whatever state is passed.
            HelpMenuEnable = true;

            var isDetailedModule = NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Detailed);
            // In Detailed the raw/jpg pairs flag is not assigned, so it keeps its previous value.
            if (isDetailedModule)
            {
                // Should be always disabled in Detailed module
                IsInProjectsFileMenuItemsEnabled = false;
                IsInProjectsImageMenuItemsEnabled = false;
                IsInProjectsViewMenuItemsEnabled = false;
                IsExportEnabled = false;
            }
            else
            {
                IsInProjectsFileMenuItemsEnabled = NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Loupe)
                    ? !_projectsStorage.Projects.IsNullOrEmpty()
                    : state;

                IsInProjectsImageMenuItemsEnabled = NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Loupe)
                    ? !_projectsStorage.Projects.IsNullOrEmpty()
                    : state;

                IsInProjectsViewMenuItemsEnabled = NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Loupe)
                    ? !_projectsStorage.Projects.IsNullOrEmpty()
                    : state;

                // In this branch the module is never Detailed, so the result equals
                // ViewMenuEnable, which was just set to state.
                IsRawJpgPairsEnabled = !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Detailed) && ViewMenuEnable;
                IsExportEnabled = NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Loupe)
                    ? !_projectsStorage.Projects.IsNullOrEmpty()
                    : state;
            }

            // Outside Detailed this needs at least one project; inside Detailed it is off. In
            // both cases it is disabled when state is false.
            IsAddImagesToProjectEnabled = !isDetailedModule && !_projectsStorage.Projects.IsNullOrEmpty() && state;
        }

        protected virtual void OnTrialChanged()
        {
            // While onboarding, a trial change must not enable the menus.
            if (_isOnboarding)
            {
                return;
            }

            SetMenuState(true);
        }

        /// <summary>
        /// Navigation to any other module leaves the menu state as it is; subclasses can override
        /// this to react to those modules.
        /// </summary>
        protected virtual void OnNavigationToModule(NavigationToViewEnum navigationToViewMode)
        {
            if (navigationToViewMode == NavigationToViewEnum.Welcome ||
               navigationToViewMode == NavigationToViewEnum.Onboarding ||
               navigationToViewMode == NavigationToViewEnum.SingleEntry)
            {
                SetMenuState(false);
            }
        }

        protected void OnUserChanged(string userName)
        {
            // The user name itself is ignored; the plugin-only status is read again from the
            // license checker, since it can differ between users.
            IsPluginOnlyMode = LicenseChecker.IsPluginOnlyVersion;
        }

        protected virtual void OnIsLiteVersionChanged(bool isLiteVersion)
        {
            IsLiteVersion = isLiteVersion;
        }
        #endregion
        #region Abstract methods
        /// <summary>
        /// Called each time MenuSelectedCommand executes; implementations refresh CanExecute on the
        /// commands whose availability can change.
        /// </summary>
        protected abstract void RaiseCommandsCanExecute();
        #endregion
    }
}
