/*
 * Backs the top toolbar with bindable enabled, visible and checked flags and Prism commands for
 * the projects, gallery, single image, develop and presets views, plus plugin apply and cancel,
 * purchase and update. The constructor stores its services and then calls Init, which builds the
 * toolbar, settings-toolbar and toolbar models, wires their callbacks and subscribes to event
 * aggregator events, so most flags change in response to events rather than through direct calls.
 * A license-block flag is ANDed into several enabled getters, and SetTrialState sets that flag and
 * re-raises the dependent getters. Derived classes extend the behaviour through virtual hooks such
 * as UpdateButtonsEnabled, SaveCommandExecute and the export popup methods.
 */
using System;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Mediators;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Events.LicenseEvents;
using Common.MVVM;
using FenteNo.TopBar.Models;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.Infrastructure.ApplicationEnvironment;
using FenteNo.DAM.Core.Settings;
using Common.Infrastructure.Common.Extensions;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Plugin;
using FenteNo.DAM.Core.Storages;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.DAM.Core.Models;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.UI.Models;
using Common.Localizer.Helpers;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Core.Events.DocumentEvents;

namespace FenteNo.UI.ViewModels.TopToolBar
{
    /// <summary>
    /// Not abstract, but save, the export popup, right panel visibility and button refresh are
    /// empty virtual methods here. The base class alone covers only navigation, the plugin flow and
    /// licensing until a derived class fills those in.
    /// </summary>
    public class TopToolbarViewModelBase : ObservableItem, ITopToolbarViewModel, IToolBarViewModel
    {
        private readonly IExtensionsManager _extensionsManager;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IApplicationInfo _applicationInfo;
        private readonly ProjectsStorage _projectsStorage;
        private readonly IUpdateDialog _updateDialog;
        private IPerformanceLogger _logger;
        private TopToolbarModel _topToolbarModel;

        /// <summary>
        /// Milliseconds awaited by the projects, develop and presets commands before they run the
        /// mediator command. Because of the await, the command returns to its caller at once and
        /// the view switch follows about 300 ms later.
        /// </summary>
        private const int AnimationDelay = 300;

        /// <summary>
        /// Taken from the common mediator in Init. Its ShowProjectsView, ShowEdit and ShowPresets
        /// commands both gate and perform the three navigation commands below. Prism commands are
        /// not re-queried on their own, so the CanExecute of those three must be raised explicitly
        /// when the mediator state they depend on changes.
        /// </summary>
        protected PanelsVisibilityCommandManager _panelsVisibilityCommands;
        /// <summary>
        /// Created in Init before any callbacks are attached. SetOnboardingView forwards to it, and
        /// PanelsVisibilityMenuViewModel and PanelsVisibilityChangeCanExecute read from it.
        /// </summary>
        protected TopToolbarEnabledModel _topToolbarEnableModel;

        private SettingsToolbarEnableModel _settingsToolbarEnableModel;

        private bool _panelsViewButtonIsVisible;
        private bool _isCatalogNavigationEnabled;
        private bool _isRightPanelModeButtonsEnabled;
        private bool _isProjectsModeEnabled;
        private bool _purchaseVisible;
        private bool _isPurchaseButtonVisible;
        private bool _isLoginView;
        private bool _isLiteVersion;
        private bool _showAnimation;
        private bool _isEraseCloneActive;
        private bool _isDodgeBurnActive;
        private bool _isProjectsModeChecked;
        private bool _isDevelopModeChecked;
        private bool _isProjectCommandMode;
        private bool _isPluginMode;
        private bool _isGalleryButtonChecked;
        private bool _isProjectHeaderVisible;

        /// <summary>
        /// ANDed into the getters of IsProjectsModeEnabled, IsCatalogNavigationEnabled,
        /// IsRightPanelModeButtonsEnabled, IsDevelopButtonEnabled and
        /// IsGallerySingleButtonsEnabled. The stored per-button values are kept while this is true
        /// and show again once it is cleared.
        /// </summary>
        private bool _isBlockedByLicense;
        private bool _isGallerySingleButtonsEnabled;
        private bool _isDevelopButtonEnabled;

        private bool _isOnboardingVisible;
        private string _projectHeader;
        private string _projectName;
        private PanelsVisibilityMenuViewModel _panelsVisibilityMenuViewModel;
        private readonly INavigationManager _navigationManager;
        private IEventAggregator _eventAggregator;
        private ICommonCommandMediatorContainer _mediatorContainer;
        private IDAMCommandMediatorContainer _damMediatorContainer;
        private readonly IPluginHelper _pluginHelper;
        private readonly IInstrumentCollapser _collapser;
        private readonly DAMStorage _damStorage;
        private readonly IOnlineUrls _onlineUrls;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _applyCommand;
        private DelegateCommand _purchaseCommand;
        private DelegateCommand _projectsViewCommand;
        private DelegateCommand _presetsCommand;
        private DelegateCommand _developCommand;
        private DelegateCommand _galleryCommand;
        private DelegateCommand _singleImageCommand;
        private DelegateCommand _saveCommand;
        private DelegateCommand _updateAvailableCommand;

        private bool _isExportButtonEnabled;
        private bool _isTrial;
        private bool _isPluginExtensionMode;
        private bool _isOnboardingActive;
        private bool _isUpdateAvailable;
        private bool _isLightRoomPlugin;

        /// <summary>
        /// Translated once, when the instance is created, and returned unchanged by
        /// UpdateButtonName.
        /// </summary>
        private readonly string _updateButtonName = TranslatorExtension.Translate("Update <AppName>");

        public TopToolbarViewModelBase(INodeManager nodeManager, 
            INavigationManager navigationManager, 
            IEventAggregator eventAggregator,
            IOnlineUrls onlineUrls,
            IRightPanelNavigationModel rightPanelNavigationModel,
            ITopBarButtonsStateManager topBarButtonsStateManager,
            ISettingsButtonsStateManager settingsButtonsStateManager,
            IPluginHelper pluginHelper,
            IInstrumentCollapser collapser,
            IHintExecutor hintExecutor,
            IDispatcher dispatcher,
            DAMStorage damStorage,
            IExtensionsManager extensionsManager,
            ProjectsStorage projectsStorage,
            IUpdateDialog updateDialog,
            ILicenseChecker licenseChecker,
            IApplicationInfo applicationInfo)
        {
            // Fetched before Init runs, because Init passes it into SettingsToolbarEnableModel and
            // reads PanelsVisibilityCommands from it.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _navigationManager = navigationManager;
            _eventAggregator = eventAggregator;
            _pluginHelper = pluginHelper;
            _collapser = collapser;
            _damStorage = damStorage;
            _onlineUrls = onlineUrls;
            _extensionsManager = extensionsManager;
            _licenseChecker = licenseChecker;
            _applicationInfo = applicationInfo;
            _projectsStorage = projectsStorage;
            _updateDialog = updateDialog;

            // Runs after every readonly field is assigned, because Init and the handlers it
            // attaches read _pluginHelper, _projectsStorage, _navigationManager, _updateDialog and
            // _licenseChecker.
            Init(nodeManager, navigationManager, eventAggregator, rightPanelNavigationModel, topBarButtonsStateManager, settingsButtonsStateManager, dispatcher, licenseChecker, hintExecutor);
        }

        public bool IsProjectsModeChecked
        {
            get => _isProjectsModeChecked;
            set
            {
                if (_isProjectsModeChecked != value)
                {
                    _isProjectsModeChecked = value;
                    RaisePropertyChanged(nameof(IsProjectsModeChecked));
                }
            }
        }

        public bool IsDevelopModeChecked
        {
            get => _isDevelopModeChecked;
            set
            {
                if (_isDevelopModeChecked != value)
                {
                    _isDevelopModeChecked = value;
                    RaisePropertyChanged(nameof(IsDevelopModeChecked));
                }
            }
        }

        public bool IsProjectCommandMode
        {
            get => _isProjectCommandMode;
            set => SetProperty(ref _isProjectCommandMode, value);
        }

        /// <summary>
        /// Mirrors IsPluginMode. Apply and cancel belong to the plugin flow: cancel closes the
        /// application, and apply exports back through the toolbar model.
        /// </summary>
        public bool ApplyCancelBtnsVisible => IsPluginMode;

        public bool IsPluginMode
        {
            get => _isPluginMode;
            set => SetProperty(ref _isPluginMode, value);
        }

        //Lightroom plugin specific flag
        public bool IsLightroomPlugin
        {
            get => _isLightRoomPlugin;
            set => SetProperty(ref _isLightRoomPlugin, value);
        }

        public bool IsLiteVersion
        {
            get => _isLiteVersion;
            set => SetProperty(ref _isLiteVersion, value);
        }

        /// <summary>
        /// Indicates whether Projects mode is enabled
        /// </summary>
        public bool IsProjectsModeEnabled
        {
            // Example: the stored value is true and the license block is true, so the getter reads
            // false. The setter compares against the stored field, not the getter, so setting true
            // while blocked still raises a change even though bindings still read false.
            get => _isProjectsModeEnabled && !_isBlockedByLicense;
            set
            {
                if (_isProjectsModeEnabled != value)
                {
                    _isProjectsModeEnabled = value;
                    RaisePropertyChanged(nameof(IsProjectsModeEnabled));
                }
            }
        }

        /// <summary>
        /// Controls panels view button visibility
        /// </summary>
        public bool PanelsViewButtonIsVisible
        {
            get => _panelsViewButtonIsVisible;
            set
            {
                if (_panelsViewButtonIsVisible != value)
                {
                    _panelsViewButtonIsVisible = value;
                    RaisePropertyChanged(nameof(PanelsViewButtonIsVisible));
                }
            }
        }

        /// <summary>
        /// Indicates whether Catalog navigation is enabled
        /// </summary>
        public bool IsCatalogNavigationEnabled
        {
            // Same pattern as IsProjectsModeEnabled: the stored value is fed by
            // OnCatalogNavigationEnabledChanged and masked by the license block on read.
            get => _isCatalogNavigationEnabled && !_isBlockedByLicense;
            set
            {
                if (_isCatalogNavigationEnabled != value)
                {
                    _isCatalogNavigationEnabled = value;
                    RaisePropertyChanged(nameof(IsCatalogNavigationEnabled));
                }
            }
        }

        /// <summary>
        /// Indicates whether right panel mode buttons are enabled
        /// </summary>
        public bool IsRightPanelModeButtonsEnabled
        {
            // Init sets this to true before any enablement callback arrives. Later values come
            // from OnRightPanelModeButtonsEnabledChanged.
            get => _isRightPanelModeButtonsEnabled && !_isBlockedByLicense;
            set
            {
                if (_isRightPanelModeButtonsEnabled != value)
                {
                    _isRightPanelModeButtonsEnabled = value;
                    RaisePropertyChanged(nameof(IsRightPanelModeButtonsEnabled));
                }
            }
        }

        public bool IsDevelopButtonEnabled
        {
            // Written from two places: the toolbar-model callback, and OnModuleChanged whenever a
            // model is selected. Whichever runs last decides the stored value.
            get => _isDevelopButtonEnabled && !_isBlockedByLicense;
            set
            {
                if (_isDevelopButtonEnabled != value)
                {
                    _isDevelopButtonEnabled = value;
                    RaisePropertyChanged(nameof(IsDevelopButtonEnabled));
                }
            }
        }
        public PanelsVisibilityMenuViewModel PanelsVisibilityMenuViewModel
        {
            get => _panelsVisibilityMenuViewModel;
            set
            {
                if (_panelsVisibilityMenuViewModel != value)
                {
                    _panelsVisibilityMenuViewModel = value;
                    RaisePropertyChanged(nameof(PanelsVisibilityMenuViewModel));
                }
            }
        }

        /// <summary>
        /// Raises a change on every assignment, even when the value is unchanged. It does not
        /// notify the masked getters that depend on it; SetTrialState raises those after setting
        /// this.
        /// </summary>
        public bool IsBlockedByLicense
        {
            get => _isBlockedByLicense;
            set
            {
                _isBlockedByLicense = value;
                RaisePropertyChanged(nameof(IsBlockedByLicense));
            }
        }

        /// <summary>
        /// Indicates whether Gallery button is checked
        /// </summary>
        public bool IsGalleryButtonChecked
        {
            // Set by OnModuleChanged, which makes it true only for the Gallery module.
            get => _isGalleryButtonChecked;
            set
            {
                _isGalleryButtonChecked = value;
                RaisePropertyChanged(nameof(IsGalleryButtonChecked));
            }
        }

        /// <summary>
        /// Indicates whether breadcrubs header is visible or not
        /// </summary>
        public bool IsProjectHeaderVisible
        {
            get => _isProjectHeaderVisible;
            set => SetProperty(ref _isProjectHeaderVisible, value);
        }

        public bool IsGallerySingleButtonsEnabled
        {
            // Written by OnModuleChanged (true only for Edit or Gallery) and by
            // OnSelectImageChanged (true only when a model is selected). The later call wins.
            // Example: navigating to Settings sets it false, and a subsequent selection event sets
            // it back to true.
            get => _isGallerySingleButtonsEnabled && !_isBlockedByLicense;
            set
            {
                _isGallerySingleButtonsEnabled = value;
                RaisePropertyChanged(nameof(IsGallerySingleButtonsEnabled));
            }
        }
        
        public bool IsOnboardingVisible
        {
            get => _isOnboardingVisible;
            set
            {
                if (_isOnboardingVisible != value)
                {
                    _isOnboardingVisible = value;
                    RaisePropertyChanged(nameof(IsOnboardingVisible));
                }
            }
        }

        public bool IsPurchaseButtonVisible
        {
            // Set directly by OnNavigationToModule, OnIsLiteVersionChanged and SetTrialState. Each
            // one overwrites the others' result.
            get => _isPurchaseButtonVisible;
            set
            {
                _isPurchaseButtonVisible = value;
                RaisePropertyChanged(nameof(IsPurchaseButtonVisible));
            }
        }

        public bool ShowAnimation
        {
            get => _showAnimation;
            set
            {
                _showAnimation = value;
                RaisePropertyChanged(nameof(ShowAnimation));
            }
        }

        public bool PurchaseVisible
        {
            get => _purchaseVisible;
            set
            {
                _purchaseVisible = value;
                RaisePropertyChanged(nameof(PurchaseVisible));
            }
        }

        public bool IsTrial
        {
            get => _isTrial;
            set => SetProperty(ref _isTrial, value);
        }

        /// <summary>
        /// Read live from the license checker on every access. OnUserChanged raises a change for it
        /// so bindings re-read it after the user changes.
        /// </summary>
        public bool IsPluginOnlyVersion => _licenseChecker.IsPluginOnlyVersion;

        public string ProjectHeader
        {
            get => _projectHeader;
            set => SetProperty(ref _projectHeader, value);
        }

        public string ProjectName
        {
            get => _projectName;
            set => SetProperty(ref _projectName, value);
        }

        public bool IsLoginView
        {
            get => _isLoginView;
            set
            {
                _isLoginView = value;
                RaisePropertyChanged(nameof(IsLoginView));
            }
        }

        public bool IsUpdateAvailable
        {
            get => _isUpdateAvailable;
            set
            {
                _isUpdateAvailable = value;
                RaisePropertyChanged(nameof(IsUpdateAvailable));
            }
        }

        public bool IsExportButtonEnabled
        {
            get => _isExportButtonEnabled;
            set => SetProperty(ref _isExportButtonEnabled, value);
        }

        public bool IsOnboardingActive
        {
            get => _isOnboardingActive;
            set => SetProperty(ref _isOnboardingActive, value);
        }

        /// <summary>
        /// Always false here. OnUserChanged still raises a change for it.
        /// </summary>
        public bool IsExtensionsDotVisible => false;

        public bool IsEraseCloneActive
        {
            get => _isEraseCloneActive;
            // Only this class and derived classes can set it; nothing in this class writes it.
            protected set => SetProperty(ref _isEraseCloneActive, value);
        }

        public bool IsDodgeBurnActive
        {
            get => _isDodgeBurnActive;
            protected set => SetProperty(ref _isDodgeBurnActive, value);
        }

        public string UpdateButtonName => _updateButtonName;

        /// <summary>
        /// Created lazily on first access and cached, so every binding shares one instance.
        /// CanExecute delegates to the matching mediator command. OnDevelopButtonEnabledChanged and
        /// OnEditingEnabledChanged raise its re-query, together with those of the presets and
        /// develop commands.
        /// </summary>
        public DelegateCommand ProjectsViewCommand =>
            _projectsViewCommand ?? (_projectsViewCommand = new DelegateCommand(ProjectsViewCommandExecuteAsync, ProjectsViewCommandCanExecute));

        public DelegateCommand PresetsCommand =>
            _presetsCommand ?? (_presetsCommand = new DelegateCommand(PresetsCommandExecuteAsync, PresetsCommandCanExecute));

        public DelegateCommand DevelopCommand =>
            _developCommand ?? (_developCommand = new DelegateCommand(DevelopCommandExecuteAsync, DevelopCommandCanExecute));

        /// <summary>
        /// Has no CanExecute, so the command itself is always enabled. The execute method checks
        /// the mediator's gallery navigation command and does nothing when that command refuses.
        /// </summary>
        public DelegateCommand GalleryCommand => 
            _galleryCommand ?? (_galleryCommand = new DelegateCommand(GalleryCommandExecute));

        public DelegateCommand SingleImageCommand =>
            _singleImageCommand ?? (_singleImageCommand = new DelegateCommand(SingleImageCommandExecute));

        /// <summary>
        /// Enabled only while _isPluginExtensionMode is false. Apply additionally needs
        /// IsExportButtonEnabled.
        /// </summary>
        public DelegateCommand CancelCommand => 
            _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelCommandExecute, CancelCommandCanExecute));

        public DelegateCommand ApplyCommand =>
            _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyCommandExecute, ApplyCommandCanExecute));

        public DelegateCommand SaveCommand => 
            _saveCommand ?? (_saveCommand = new DelegateCommand(SaveCommandExecute, SaveCommandCanExecute));

        public DelegateCommand UpdateAvailableCommand => 
            _updateAvailableCommand ?? (_updateAvailableCommand = new DelegateCommand(UpdateAvailableCommandExecute));

        /// <summary>
        /// Always enabled as a command. PurchaseCommandExecute decides between the upgrade and
        /// purchase events, or does nothing.
        /// </summary>
        public DelegateCommand PurchaseCommand => 
            _purchaseCommand ?? (_purchaseCommand = new DelegateCommand(PurchaseCommandExecute));

        /// <summary>
        /// Updates the local visibility flag first and then lets the toolbar enable model adjust
        /// its button states for onboarding.
        /// </summary>
        public void SetOnboardingView(bool isOnboardingView)
        {
            IsOnboardingVisible = isOnboardingView;
            _topToolbarEnableModel.SetEnabledForOnboarding(isOnboardingView);
        }

        /// <summary>
        /// Stored flags are seeded before any callback is attached: right panel buttons start
        /// enabled, and projects mode starts enabled only outside plugin mode.
        /// </summary>
        private void Init(INodeManager nodeManager, INavigationManager navigationManager, IEventAggregator eventAggregator, IRightPanelNavigationModel rightPanelNavigationModel, ITopBarButtonsStateManager topBarButtonsStateManager, ISettingsButtonsStateManager settingsButtonsStateManager, IDispatcher dispatcher, ILicenseChecker licenseChecker, IHintExecutor hintExecutor)
        {
            _eventAggregator = eventAggregator;
            IsRightPanelModeButtonsEnabled = true;
            IsProjectsModeEnabled = !_pluginHelper.IsPluginMode;
            _logger = LoggersFactory.CreatePerformanceLogger();
            var navigator = nodeManager.NodeNavigator;
            _topToolbarEnableModel = new TopToolbarEnabledModel(_pluginHelper, navigationManager, eventAggregator,
                rightPanelNavigationModel, topBarButtonsStateManager);

            _settingsToolbarEnableModel = new SettingsToolbarEnableModel(eventAggregator, settingsButtonsStateManager, navigationManager, _pluginHelper, _mediatorContainer, dispatcher);

            _topToolbarModel = new TopToolbarModel(eventAggregator, licenseChecker, hintExecutor);
            _panelsVisibilityCommands = _mediatorContainer.PanelsVisibilityCommands;
            // ExportFinished and UserChanged are assigned as single delegates and replace any
            // earlier handler, while IsLiteVersionChanged and the enable-model events are added
            // with +=.
            _topToolbarModel.ExportFinished = OnExportFinished;
            _topToolbarModel.UserChanged = OnUserChanged;
            _topToolbarModel.IsLiteVersionChanged += OnIsLiteVersionChanged;
            _topToolbarEnableModel.ViewModuleChanged += OnModuleChanged;
            _topToolbarEnableModel.DevelopButtonEnabledChanged += OnDevelopButtonEnabledChanged;
            _topToolbarEnableModel.PanelsViewButtonVisibilityChangedAction += OnPanelsViewButtonVisibilityChanged;
            _topToolbarEnableModel.CatalogNavigationEnabledChanged += OnCatalogNavigationEnabledChanged;
            _topToolbarEnableModel.RightPanelVisibilityChangedAction += OnRightPanelVisibilityChanged;
            _topToolbarEnableModel.RightPanelModeButtonsEnabledChanged += OnRightPanelModeButtonsEnabledChanged;
            _topToolbarEnableModel.LibraryButtonEnabledChanged += OnLibraryButtonEnabledChanged;
            // Called only after all handlers are attached, so any callback raised during
            // initialization already reaches this class.
            _topToolbarEnableModel.Initialize(dispatcher);
            // Built after Initialize, so the menu sees an initialized enable model.
            PanelsVisibilityMenuViewModel = new PanelsVisibilityMenuViewModel(_topToolbarEnableModel, _settingsToolbarEnableModel);
            _damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            // Prism's third argument is true for these two subscriptions, which keeps a strong
            // reference so the aggregator holds this instance alive. Both handlers run on the UI
            // thread.
            _eventAggregator.GetEvent<TrialChanged>().Subscribe(OnTrialChanged, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectImageChanged, ThreadOption.UIThread, true);
            IsPluginMode = _pluginHelper.IsPluginMode;

            //Lightroom plugin specific flag
            IsLightroomPlugin = _pluginHelper.IsLightroomPlugin;

            // Weak reference on the UI thread. The next two subscriptions use Prism defaults: the
            // publisher's thread and a weak reference. SelectedImageModelChanged therefore reaches
            // this class twice, through OnSelectImageChanged on the UI thread and through
            // OnSelectedImageChanged on the publisher's thread.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageChanged);
            _eventAggregator.GetEvent<EditingEnabledChanged>().Subscribe(OnEditingEnabledChanged);
            // The header is recomputed whenever a project is added. The lambda captures this
            // instance, so the storage keeps it reachable.
            _projectsStorage.ProjectAdded += p =>
            {
                UpdateProjectHeader();
            };
            _updateDialog.Updated += OnUpdated;
            // Computes the initial header once everything is wired, because the header depends on
            // the current project and the current module.
            UpdateProjectHeader();
        }

        /// <summary>
        /// The purchase button and animation change only when the button's visibility differs from
        /// the new lite state. Example: lite becomes true while the button is hidden, so the button
        /// shows and ShowAnimation becomes true. If the button is already visible, for example
        /// because PurchaseVisible is set, nothing further changes.
        /// </summary>
        private void OnIsLiteVersionChanged(bool isLiteVersion)
        {
            IsLiteVersion = isLiteVersion;
            if (IsPurchaseButtonVisible != IsLiteVersion)
            {
                IsPurchaseButtonVisible = isLiteVersion;
                ShowAnimation = IsTrial || IsLiteVersion;
            }
        }

        private void OnSelectedImageChanged(SelectedImageChangedParameters obj)
        {
            // Gives derived classes a chance to refresh their buttons for the new selection. The
            // base hook is empty.
            UpdateButtonsEnabled();
        }

        public virtual void ShowExportPopup()
        {
        }

        public virtual void HideExportPopup()
        {
        }

        private void UpdateProjectHeader()
        {
            // Example: current project "Wedding" while in the Projects module gives the header
            // "All projects / " with the name "Wedding". In any other module, or with no current
            // project, the header is the translated text alone and the name is null.
            ProjectHeader = TranslatorExtension.Translate("All projects");
            if (_projectsStorage.CurrentProject != null && _navigationManager.IsCurrentModule(NavigationToViewEnum.Projects))
            {
                ProjectHeader += " / ";
                ProjectName = _projectsStorage.CurrentProject.Name;
            }
            else
            {
                ProjectName = null;
            }
        }

        /// <summary>
        /// The presets and develop commands' CanExecute depend on the edit state and the selected
        /// image, so they are re-queried whenever the develop button's availability changes.
        /// </summary>
        private void OnDevelopButtonEnabledChanged(bool isEnabled)
        {
            IsDevelopButtonEnabled = isEnabled;
            PresetsCommand.RaiseCanExecuteChanged();
            DevelopCommand.RaiseCanExecuteChanged();
        }

        private void OnModuleChanged(NavigationToViewEnum navigationToViewEnum)
        {
            // Order matters: the gallery buttons and checked and header flags are set first, the
            // develop button is then recomputed from the selection, and the module-specific work
            // runs last.
            CheckForDisableGallerySingleButtons(navigationToViewEnum);
            IsGalleryButtonChecked = navigationToViewEnum == NavigationToViewEnum.Gallery;
            IsProjectHeaderVisible = navigationToViewEnum == NavigationToViewEnum.Projects || navigationToViewEnum == NavigationToViewEnum.Gallery;
            if (_damStorage.SelectedModel != null)
            {
                // Develop is enabled for a selected image only when it is not a video and its path
                // is accessible. With no selection, the previous value stays.
                IsDevelopButtonEnabled = !_damStorage.SelectedModel.IsVideo && _damStorage.SelectedModel.GetIsPathAccessible();
            }
            switch (navigationToViewEnum)
            {
                case NavigationToViewEnum.Settings:
                case NavigationToViewEnum.Login:
                case NavigationToViewEnum.Activation:
                case NavigationToViewEnum.Purchase:
                case NavigationToViewEnum.Upgrade:
                    // Entering a settings, login, activation, purchase or upgrade view blocks the
                    // license-gated buttons unless they are already blocked. A later TrialChanged
                    // event clears the block through OnTrialChanged.
                    if (!IsBlockedByLicense)
                    {
                        SetTrialState(true);
                    }
                    IsTrial = _licenseChecker.IsTrial;
                    ShowAnimation = IsTrial || IsLiteVersion;
                    break;
                case NavigationToViewEnum.Gallery:
                case NavigationToViewEnum.Projects:
                    // The header depends on whether the current module is Projects, so it is
                    // recomputed when entering either view that shows it.
                    UpdateProjectHeader();
                    break;
            }
        }

        private void OnNavigationToModule(NavigationToViewEnum navigationToViewMode)
        {
            // Only shows the purchase button, for Settings outside the Chinese version. It never
            // hides it here.
            if (navigationToViewMode == NavigationToViewEnum.Settings && !_applicationInfo.IsChineseVersion)
            {
                IsPurchaseButtonVisible = true;
            }
            IsLoginView = navigationToViewMode == NavigationToViewEnum.Login;
        }

        /// <summary>
        /// Called with true from OnModuleChanged and with false from OnTrialChanged. Example: not
        /// activated and not the Chinese version gives PurchaseVisible true, so the purchase button
        /// shows regardless of lite state.
        /// </summary>
        private void SetTrialState(bool state)
        {
            IsBlockedByLicense = state;
            PurchaseVisible = !_licenseChecker.IsActivated && !_applicationInfo.IsChineseVersion;
            IsTrial = _licenseChecker.IsTrial;
            IsPurchaseButtonVisible = PurchaseVisible || IsLiteVersion;
            ShowAnimation = IsTrial || IsLiteVersion;
            // The masked getters' setters are not called here, so their changes are raised by
            // hand. This happens after IsBlockedByLicense is updated, so bindings read the new
            // masked values.
            RaisePropertyChanged(nameof(IsRightPanelModeButtonsEnabled));
            RaisePropertyChanged(nameof(IsProjectsModeEnabled));
            RaisePropertyChanged(nameof(IsCatalogNavigationEnabled));
            RaisePropertyChanged(nameof(IsGallerySingleButtonsEnabled));
            RaisePropertyChanged(nameof(IsDevelopButtonEnabled));
            // Runs last, so derived classes see the final block, trial and purchase state.
            UpdateButtonsEnabled();
        }

        /// <summary>
        /// Derived classes can override method, when buttons enabled are changed.
        /// </summary>
        protected virtual void UpdateButtonsEnabled()
        {
        }

        private void OnTrialChanged()
        {
            SetTrialState(false);
        }

        public void OnSelectImageChanged(SelectedImageChangedParameters parameters)
        {
            // A null parameter or a null selected model both disable the buttons.
            IsGallerySingleButtonsEnabled = parameters?.SelectedModel != null;
        }

        private void CheckForDisableGallerySingleButtons(NavigationToViewEnum navigationToViewEnum)
        {
            if (navigationToViewEnum == NavigationToViewEnum.Edit || navigationToViewEnum == NavigationToViewEnum.Gallery)
            {
                IsGallerySingleButtonsEnabled = true;
                return;
            }

            IsGallerySingleButtonsEnabled = false;
        }

        private void OnPanelsViewButtonVisibilityChanged(bool isVisible)
        {
            PanelsViewButtonIsVisible = isVisible;
        }

        private void OnCatalogNavigationEnabledChanged(bool isEnabled)
        {
            IsCatalogNavigationEnabled = isEnabled;
        }

        private void OnRightPanelModeButtonsEnabledChanged(bool isEnabled)
        {
            IsRightPanelModeButtonsEnabled = isEnabled;
        }

        private void OnLibraryButtonEnabledChanged(bool isEnabled)
        {
            // Plugin mode keeps projects mode disabled whatever the enable model reports.
            IsProjectsModeEnabled = isEnabled && !_pluginHelper.IsPluginMode;
        }

        protected virtual void OnRightPanelVisibilityChanged(bool isVisible)
        {
        }

        /// <summary>
        /// Reached only through PanelsVisibilityChangeCanExecute.
        /// </summary>
        private bool AdjustersCommandCanExecute() => _topToolbarEnableModel.GetAdjustersCommandCanExecute();
        private bool CancelCommandCanExecute() => !_isPluginExtensionMode;
        private bool ApplyCommandCanExecute() => !_isPluginExtensionMode && IsExportButtonEnabled;
        private bool ProjectsViewCommandCanExecute() => _panelsVisibilityCommands.ShowProjectsView.CanExecute();
        private bool DevelopCommandCanExecute() => _panelsVisibilityCommands.ShowEdit.CanExecute();
        private bool PresetsCommandCanExecute() => _panelsVisibilityCommands.ShowPresets.CanExecute();

        /// <summary>
        /// Async void, so the command returns at the await and its caller cannot observe completion
        /// or exceptions. The last expanded instrument is collapsed before the application closes.
        /// </summary>
        private async void CancelCommandExecute()
        {
            await _collapser.CollapseLastExpandedAsync().FreeContext();
            CloseApplication();
        }

        private async void ApplyCommandExecute()
        {
            // Collapses the open instrument before exporting. The toolbar model's ExportFinished
            // callback then reaches OnExportFinished, which closes the application in plugin mode.
            await _collapser.CollapseLastExpandedAsync().KeepContext();
            _topToolbarModel.ExportToPlugin();
        }

        private void OnUpdated(bool isUpdated)
        {
            // The flag is inverted: isUpdated true means no update is shown. The same value is
            // also written to the DAM settings.
            IsUpdateAvailable = !isUpdated;
            SettingsProvider.DAMSettings.IsUpdateAvailable = !isUpdated;
        }

        private void UpdateAvailableCommandExecute()
        {
            _updateDialog.Show(false);
        }

        protected virtual bool SaveCommandCanExecute() => true;
        protected virtual void SaveCommandExecute()
        {
        }

        private void PurchaseCommandExecute()
        {
            // Lite takes priority: it publishes the upgrade request and stops. Otherwise purchase
            // is requested only when PurchaseVisible or the plugin-only license is set, and in all
            // other cases the click does nothing.
            if (IsLiteVersion)
            {
                _eventAggregator.GetEvent<ShowUpgrade>().Publish();
                return;
            }

            if (PurchaseVisible || IsPluginOnlyVersion)
            {
                _eventAggregator.GetEvent<ShowPurchase>().Publish();
            }
        }

        protected void GalleryCommandExecute()
        {
            // Checks the mediator command first so that a refused navigation is silently skipped
            // rather than executed.
            if (_damMediatorContainer.GalleryCommands.NavigateToGalleryView.CanExecute())
            {
                _damMediatorContainer.GalleryCommands.NavigateToGalleryView.Execute();
            }
        }

        private void SingleImageCommandExecute()
        {
            if (_damMediatorContainer.GalleryCommands.NavigateToSingleImageView.CanExecute())
            {
                _damMediatorContainer.GalleryCommands.NavigateToSingleImageView.Execute();
            }
        }

        private async void ProjectsViewCommandExecuteAsync()
        {
            // Waits AnimationDelay before switching. The CanExecute checked at click time is not
            // re-checked after the delay.
            await Task.Delay(AnimationDelay);
            _panelsVisibilityCommands.ShowProjectsView.Execute();
        }

        private async void DevelopCommandExecuteAsync()
        {
            // Marks the start of the open-and-edit timing before the delay, so the delay is
            // included in the measurement. The null-conditional skips logging when no logger was
            // created.
            _logger?.WriteLogStart("OpenAndEnableEdit", true);
            await Task.Delay(AnimationDelay);
            _panelsVisibilityCommands.ShowEdit.Execute();
        }

        private async void PresetsCommandExecuteAsync()
        {
            await Task.Delay(AnimationDelay);
            _panelsVisibilityCommands.ShowPresets.Execute();
        }

        private void OnExportFinished()
        {
            // Outside plugin mode a finished export does nothing here. In plugin mode the helper
            // is marked complete and notified before the application closes.
            if (IsPluginMode)
            {
                _pluginHelper.IsExportCompleted = true;
                _pluginHelper.ExportExecuted();
                CloseApplication();
            }
        }

        private void OnUserChanged()
        {
            // User-dependent properties are re-raised so bindings re-read them after the user
            // changes.
            RaisePropertyChanged(nameof(IsExtensionsDotVisible));
            RaisePropertyChanged(nameof(IsPluginOnlyVersion));
        }

        protected void CloseApplication()
        {
            // Fetches the mediator from the singleton again rather than using _mediatorContainer,
            // and executes its Close command without checking CanExecute.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.Execute();
        }

        protected virtual void OnEditingEnabledChanged(bool isEnabled)
        {
            // Only presets is re-queried here, because the presets command depends on editing
            // being enabled. Overrides should call the base to keep that refresh.
            PresetsCommand.RaiseCanExecuteChanged();
        }
        
        /// <summary>
        /// Defaults to the enable model's adjusters check. Derived classes can override it to add
        /// their own gating.
        /// </summary>
        protected virtual bool PanelsVisibilityChangeCanExecute() => AdjustersCommandCanExecute();
    }
}
