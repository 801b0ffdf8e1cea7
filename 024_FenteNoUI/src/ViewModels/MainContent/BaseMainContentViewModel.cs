/*
 * Backs the main content area of the application. It mirrors panel visibility, the current module,
 * the web view and the image-editing state into bindable properties, and drives the onboarding
 * intro, tooltip tour, checklist, NPS prompt and copy/paste-edits buttons. The constructor stores
 * services and subscribes to aggregator events. Init must then be called to attach model,
 * navigation, right-panel and composer handlers and to start the tooltip view model. Most changes
 * arrive as events from the models and the navigation singleton and are turned into property
 * setters the view binds to. SetFirstActivatedView and TryToShowNews are called from outside.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Web.Helpers;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Interfaces.Onboarding;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models.MainContent;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Core.Storages;
using FenteNo.UI.ViewModels.BottomPanel;
using TalleLin.EducationCenter.ViewModels;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.ViewModels;

namespace FenteNo.UI.ViewModels.MainContent
{
    /// <summary>
    /// Abstract base that concrete main-content view models extend. Its visibility rules depend on
    /// NavigationManager.Instance's current module and on the right-panel navigation model, which
    /// is read on each event rather than cached.
    /// </summary>
    public abstract class BaseMainContentViewModel : ObservableItem
    {
        /// <summary>
        /// Raises the panel visibility and image load events wired in Init, reports
        /// IsPreviewLoadState, and handles app arguments and loading the image from settings.
        /// </summary>
        private readonly BaseMainContentModel _model;
        private readonly INavigationModel _navigationModel;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        private readonly IPluginManager _pluginManager;
        private readonly IOnboardingService _onboardingService;
        private readonly IEventAggregator _eventAggregator;
        private readonly EvderiaAPIHelper _evderiaAPIHelper;
        private readonly IInstallerSettings _installerSettings;
        /// <summary>
        /// Its StateChanged, ComposerLoading and ComposerChanged events decide whether copying
        /// edits is enabled, through the current composer's IsOriginalImageState.
        /// </summary>
        private readonly IImageComposerStorage _imageComposerCreator;
        /// <summary>
        /// Both command managers come from the mediator found in the constructor and stay null if
        /// no such mediator is registered.
        /// </summary>
        private readonly GalleryCommandManager _galleryCommandManager;
        private readonly DAMFilesCommandManager _damFilesCommandManager;
        private readonly ToolTipsViewModel _toolTipsViewModel;
        /// <summary>
        /// Translated once per instance, at field initialization, before the constructor body runs.
        /// </summary>
        private readonly string _startOnboardingDescriptionText = "We recommend a brief tour to help you navigate <AppName>'s editing tools effortlessly.".Translate();
        private ITopToolbarViewModel _topToolbarViewModel;
        private object _stripeViewModel;
        private ImageSettingsViewModel _imageSettingsViewModel;
        private AdjustmentsProgressViewModel _adjustmentsProgressViewModel;
        private BottomToastViewModel _bottomToastViewModel;
        private ProcessingStatusViewModel _processingStatusViewModel;
        private readonly ProjectsStorage _projectsStorage;
        private readonly IChecklistService _checklistService;
        private readonly IDAMSettings _damSettings;
        private readonly IApplicationInfo _applicationInfo;
        private readonly DAMStorage _storage;
        private int _rating;
        /// <summary>
        /// Starts true and is cleared by the first library right-panel change that asks for no
        /// animation, which is then animated anyway. See OnLibraryRightPanelVisibilityChanged.
        /// </summary>
        private bool _isFirstTimeAnimationDisabled = true;
        private object _currentView;
        private IView _rightPanelCurrentView;
        private IView _leftPanelCurrentView;
        private IView _webView;
        private bool _isToolBarShow;
        private bool _isNpsVisible;
        private bool _isNpsThankYouVisible;
        private bool _isDragDropOverlayVisible;
        private bool _stripePanelIsVisible;
        private bool _presetPanelIsVisible;
        private bool _rightPanelIsVisible;
        private bool _catalogPanelIsVisible;
        private bool _bottomPanelIsVisible;
        private bool _bottomPanelsIsVisible;
        private bool _libraryRightPanelVisible;
        private bool _maskingPanelIsVisible;
        private bool _isLibraryRightPanelAnimated;
        private bool _isManipulationEnabled;
        private bool _isPluginMode;
        private bool _isPluginExtensionMode;
        private IPerformanceLogger _performanceLogger;
        private DelegateCommand<int?> _setRatingCommand;
        private DelegateCommand _npsCloseCommand;
        private DelegateCommand _copyEditsCommand;
        private DelegateCommand _closePasteEditsCommand;
        private DelegateCommand _pasteEditsCommand;
        private DelegateCommand<List<string>> _addDraggedImagesCommand;
        private DelegateCommand _closeOnboardingCommand;
        private DelegateCommand _startShowToolTipsCommand;
        /// <summary>
        /// Filled once in Init from the API helper, after the project storage is initialized.
        /// </summary>
        private bool _isShouldDisplayNps;
        private bool _isAnimationVisible;
        /// <summary>
        /// Gate for TryToShowNews: false until the first call, then true for the rest of the
        /// instance's life.
        /// </summary>
        private bool _isReadyToShowNews;
        /// <summary>
        /// Starts true. Copying or a copied-state event clears it, and closing the paste prompt or
        /// a catalog change sets it again.
        /// </summary>
        private bool _isCopyEditsVisible = true;
        private bool _isCopyEditsEnabled;
        private bool _toolTipsIsVisible;
        private bool _isOnboardingStartPage;
        /// <summary>
        /// True by default, so panel animations play until a view change sets the value from the
        /// current module.
        /// </summary>
        private bool _isPanelsAnimationVisible = true;

        public int Rating
        {
            get => _rating;
            set
            {
                // Raises change notification only when the value really differs, as SetProperty
                // does for the other properties.
                if (_rating != value)
                {
                    _rating = value;
                    RaisePropertyChanged(nameof(Rating));
                }
            }
        }

        public object CurrentView
        {
            get => _currentView;
            set => SetProperty(ref _currentView, value);
        }

        public IView RightPanelCurrentView
        {
            get => _rightPanelCurrentView;
            set => SetProperty(ref _rightPanelCurrentView, value);
        }

        public IView LeftPanelCurrentView
        {
            get => _leftPanelCurrentView;
            set => SetProperty(ref _leftPanelCurrentView, value);
        }

        /// <summary>
        /// Every assignment that changes the instance closes the old web view and opens the new
        /// one. Assigning null only closes the old one. Assigning the same instance again does
        /// nothing.
        /// </summary>
        public IView WebView
        {
            get => _webView;
            set
            {
                if (_webView != value)
                {
                    var oldView = _webView;
                    SetProperty(ref _webView, value);

                    // The old view is notified only after the property has switched, so bindings
                    // already point at the new view, or at nothing, when it leaves.
                    oldView?.OnNavigateFrom();

                    // The new view's navigate-to is started and not awaited, so the setter returns
                    // before the page has finished loading.
                    value?.OnNavigateToAsync().DontAwaitLogError();
                }
            }
        }

        public ToolTipsViewModel ToolTipsViewModel => _toolTipsViewModel;

        /// <summary>
        /// Has no backing field. OnSelectedImageChanged raises its notification whenever the
        /// selected image changes.
        /// </summary>
        public string SelectedImageName
        {
            get
            {
                // In single-image plugin mode the name comes from the plugin manager.
                // _isPluginMode already excludes the Lightroom plugin.
                if (_isPluginMode && !_pluginManager.IsBatchPluginMode)
                {
                    return _pluginManager.OriginalImageName;
                }

                // Takes only the file part of the selected model's path, so "C:\photos\a.jpg"
                // gives "a.jpg". If the storage or the selected model is null, GetFileName
                // receives null and the property returns null.
                return Path.GetFileName(_storage?.SelectedModel?.GetFileName());
            }
        }

        public object StripeViewModel
        {
            get => _stripeViewModel;
            set => SetProperty(ref _stripeViewModel, value);
        }

        public ImageSettingsViewModel ImageSettingsViewModel
        {
            get => _imageSettingsViewModel;
            set => SetProperty(ref _imageSettingsViewModel, value);
        }

        public AdjustmentsProgressViewModel AdjustmentsProgressViewModel
        {
            get => _adjustmentsProgressViewModel;
            set => SetProperty(ref _adjustmentsProgressViewModel, value);
        }

        public BottomToastViewModel BottomToastViewModel
        {
            get => _bottomToastViewModel;
            set => SetProperty(ref _bottomToastViewModel, value);
        }

        public ProcessingStatusViewModel ProcessingStatusViewModel
        {
            get => _processingStatusViewModel;
            set => SetProperty(ref _processingStatusViewModel, value);
        }

        public bool IsNpsVisible
        {
            get => _isNpsVisible;
            set => SetProperty(ref _isNpsVisible, value);
        }

        public bool IsNpsThankYouVisible
        {
            get => _isNpsThankYouVisible;
            set => SetProperty(ref _isNpsThankYouVisible, value);
        }

        public bool StripePanelIsVisible
        {
            get => _stripePanelIsVisible;
            set => SetProperty(ref _stripePanelIsVisible, value);
        }

        public bool PresetPanelIsVisible
        {
            get => _presetPanelIsVisible;
            set => SetProperty(ref _presetPanelIsVisible, value);
        }

        public bool MaskingPanelIsVisible
        {
            get => _maskingPanelIsVisible;
            set => SetProperty(ref _maskingPanelIsVisible, value);
        }

        public bool RightPanelIsVisible
        {
            get => _rightPanelIsVisible;
            set => SetProperty(ref _rightPanelIsVisible, value);
        }

        public bool CatalogPanelIsVisible
        {
            get => _catalogPanelIsVisible;
            set => SetProperty(ref _catalogPanelIsVisible, value);
        }

        public bool BottomPanelIsVisible
        {
            get => _bottomPanelIsVisible;
            set => SetProperty(ref _bottomPanelIsVisible, value);
        }

        public bool BottomPanelsIsVisible
        {
            get => _bottomPanelsIsVisible;
            set => SetProperty(ref _bottomPanelsIsVisible, value);
        }

        public bool LibraryRightPanelVisible
        {
            get => _libraryRightPanelVisible;
            set => SetProperty(ref _libraryRightPanelVisible, value);
        }

        public bool IsLibraryRightPanelAnimated
        {
            get => _isLibraryRightPanelAnimated;
            set => SetProperty(ref _isLibraryRightPanelAnimated, value);
        }

        public bool IsPluginExtensionMode
        {
            get => _isPluginExtensionMode;
            set => SetProperty(ref _isPluginExtensionMode, value);
        }

        public bool IsPluginMode
        {
            get => _isPluginMode;
            set => SetProperty(ref _isPluginMode, value);
        }

        public bool IsToolBarShow
        {
            get => _isToolBarShow;
            set => SetProperty(ref _isToolBarShow, value);
        }

        public bool IsManipulationEnabled
        {
            get => _isManipulationEnabled;
            set => SetProperty(ref _isManipulationEnabled, value);
        }

        public bool IsAnimationVisible
        {
            get => _isAnimationVisible;
            set => SetProperty(ref _isAnimationVisible, value);
        }

        public bool IsPanelsAnimationVisible
        {
            get => _isPanelsAnimationVisible;
            set => SetProperty(ref _isPanelsAnimationVisible, value);
        }

        public ITopToolbarViewModel TopToolbarViewModel
        {
            get => _topToolbarViewModel;
            set => SetProperty(ref _topToolbarViewModel, value);
        }

        public bool IsCopyEditsVisible
        {
            get => _isCopyEditsVisible;
            set => SetProperty(ref _isCopyEditsVisible, value);
        }

        public bool IsCopyEditsEnabled
        {
            get => _isCopyEditsEnabled;
            set => SetProperty(ref _isCopyEditsEnabled, value);
        }

        public bool IsDragDropOverlayVisible
        {
            get => _isDragDropOverlayVisible;
            set => SetProperty(ref _isDragDropOverlayVisible, value);
        }

        public bool ToolTipsIsVisible
        {
            get => _toolTipsIsVisible;
            set => SetProperty(ref _toolTipsIsVisible, value);
        }

        public string StartOnboardingDescriptionText => _startOnboardingDescriptionText;

        public bool IsOnboardingStartPage
        {
            get => _isOnboardingStartPage;
            set => SetProperty(ref _isOnboardingStartPage, value);
        }

        /// <summary>
        /// Each command is built on its first read and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public DelegateCommand<int?> SetRatingCommand => _setRatingCommand ?? (_setRatingCommand = new DelegateCommand<int?>(SetRatingExecute));

        public DelegateCommand NpsCloseCommand => _npsCloseCommand ?? (_npsCloseCommand = new DelegateCommand(NpsCloseCommandExecute));

        public DelegateCommand CopyEditsCommand => _copyEditsCommand ?? (_copyEditsCommand = new DelegateCommand(CopyEditsCommandExecute));

        public DelegateCommand PasteEditsCommand => _pasteEditsCommand ?? (_pasteEditsCommand = new DelegateCommand(PasteEditsCommandExecute));

        public DelegateCommand ClosePasteEditsCommand => _closePasteEditsCommand ?? (_closePasteEditsCommand = new DelegateCommand(ClosePasteEditsCommandExecute));

        public DelegateCommand<List<string>> AddDraggedImagesCommand => _addDraggedImagesCommand ?? (_addDraggedImagesCommand = new DelegateCommand<List<string>>(AddDraggedImagesExecute));

        public DelegateCommand CloseOnboardingCommand => _closeOnboardingCommand ?? (_closeOnboardingCommand = new DelegateCommand(OnCloseOnboardingExecute));

        public DelegateCommand StartShowToolTipsCommand => _startShowToolTipsCommand ?? (_startShowToolTipsCommand = new DelegateCommand(OnStartShowToolTipsExecute));

        protected BaseMainContentViewModel(
            BaseMainContentModel model,
            INavigationModel navigationModel,
            ITopToolbarViewModel topToolbarViewModel,
            ImageSettingsViewModel imageSettingsViewModel,
            AdjustmentsProgressViewModel adjustmentsProgressViewModel,
            BottomToastViewModel bottomToastViewModel,
            ProcessingStatusViewModel processingStatusViewModel,
            IRightPanelNavigationModel rightPanelNavigationModel,
            IOnboardingService onboardingService,
            IPluginManager pluginManager,
            IWindowHelper windowHelper,
            IEventAggregator eventAggregator,
            EvderiaAPIHelper evderiaAPIHelper,
            IInstallerSettings installerSettings,
            IImageComposerStorage imageComposerCreator,
            DAMStorage storage,
            ProjectsStorage projectsStorage,
            IDAMSettings damSettings,
            IApplicationInfo applicationInfo,
            IChecklistService checklistService)
        {
            _eventAggregator = eventAggregator;
            _evderiaAPIHelper = evderiaAPIHelper;
            _installerSettings = installerSettings;
            _onboardingService = onboardingService;
            _model = model;
            _navigationModel = navigationModel;
            TopToolbarViewModel = topToolbarViewModel;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            _imageComposerCreator = imageComposerCreator;
            _pluginManager = pluginManager;
            _storage = storage;
            _damSettings = damSettings;
            _applicationInfo = applicationInfo;
            _projectsStorage = projectsStorage;
            _checklistService = checklistService;
            // Plugin mode here means any plugin except the Lightroom one. Init writes the same
            // value again to the field.
            IsPluginMode = pluginManager.IsPluginMode && !pluginManager.IsLightroomPlugin;
            ImageSettingsViewModel = imageSettingsViewModel;
            AdjustmentsProgressViewModel = adjustmentsProgressViewModel;
            BottomToastViewModel = bottomToastViewModel;
            ProcessingStatusViewModel = processingStatusViewModel;

            // Arguments sent to the running window later are routed to CheckAppArgs, which ignores
            // them in plugin mode.
            windowHelper.ArgumentsReceived += CheckAppArgs;

            // Created here rather than in Init so the FinishOnboarding handler is attached before
            // Init calls InitToolTips.
            _toolTipsViewModel = new ToolTipsViewModel(_onboardingService);
            _toolTipsViewModel.FinishOnboarding += OnFinishShowToolTips;

            // Looked up from the mediator singleton. The null-conditional reads leave both command
            // managers null when no mediator is registered.
            IDAMCommandMediatorContainer galleryCommandMediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            _galleryCommandManager = galleryCommandMediator?.GalleryCommands;
            _damFilesCommandManager = galleryCommandMediator?.DamFilesCommands;

            // These aggregator subscriptions are active from construction, before Init runs.
            _eventAggregator.GetEvent<CatalogChanged>().Subscribe(OnCatalogChanged);
            _eventAggregator.GetEvent<AdjustmentCopiedStateChanged>().Subscribe(OnAdjustmentCopiedStateChanged);
            _eventAggregator.GetEvent<ShowOnboarding>().Subscribe(OnShowOnboarding);
            _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageChanged);
            // A web page's close (the help pages, the promo pages) takes it away.
            _eventAggregator.GetEvent<HideWebScreen>().Subscribe(() => WebView = null);

        }

        /// <summary>
        /// Init MainContent
        /// </summary>

        public async Task Init()
        {
            _model.RightPanelVisibilityChanged += OnRightPanelVisibilityChanged;
            _model.StripePanelVisibilityChanged += OnStripePanelVisibilityChanged;
            _model.PresetPanelIsVisibilityChanged += OnPresetPanelVisibilityChanged;
            _model.ImageAttributesPanelVisibilityChanged += OnImageAttributesPanelVisibilityChanged;
            _model.LibraryRightPanelVisibilityChanged += OnLibraryRightPanelVisibilityChanged;
            _model.MaskingPanelVisibilityChanged += OnMaskingPanelVisibilityChanged;
            _model.ImageLoadStateChanged += OnImageLoadStateChanged;

            // The view models are initialized before CurrentViewChanged is subscribed, so only
            // view changes raised after this call reach OnCurrentViewChanged.
            _navigationModel.InitViewModels();
            _navigationModel.CurrentViewChanged += OnCurrentViewChanged;
            _navigationModel.CurrentStripeViewModelChanged += OnCurrentStripeViewModelChanged;
            _navigationModel.WebViewChanged += OnWebViewChanged;
            // Prism delivers module navigation on the UI thread. Passing false keeps only a weak
            // reference to this subscriber.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnModuleChanged, ThreadOption.UIThread, false);
            _rightPanelNavigationModel.CurrentViewChanged += OnRightPanelCurrentViewChanged;
            _isPluginMode = _pluginManager.IsPluginMode && !_pluginManager.IsLightroomPlugin;

            // The logger is null until this line, which is why UpdateIsManipulationEnabled uses a
            // null-conditional call.
            _performanceLogger = LoggersFactory.CreatePerformanceLogger();
            
            _projectsStorage.Init();

            // Everything below this await, including the composer subscriptions and tooltip setup,
            // runs only after the API call completes.
            _isShouldDisplayNps = await _evderiaAPIHelper.GetShowNps();

            _imageComposerCreator.StateChanged += OnStateChanged;
            _imageComposerCreator.ComposerLoading += OnComposerLoading;
            _imageComposerCreator.ComposerChanged += OnComposerChanged;
            
            _toolTipsViewModel.InitToolTips();
        }

        /// <summary>
        /// Any composer state change recomputes whether edits can be copied.
        /// </summary>
        private void OnStateChanged(Common.ImageProcessing.Primitives.CreatedImageState state)
        {
            UpdateIsCopyEditsEnabled();
        }

        private void OnComposerLoading()
        {
            // Disables copying at once while a composer loads. The next StateChanged or
            // ComposerChanged recomputes the value.
            IsCopyEditsEnabled = false;
        }

        private void OnComposerChanged(IImageComposer composer)
        {
            UpdateIsCopyEditsEnabled();
        }

        private void UpdateIsCopyEditsEnabled()
        {
            // Comparing with false makes a missing storage or composer count as disabled. Copying
            // is enabled only when a composer exists and the image is not in its original state.
            // For example, IsOriginalImageState true gives disabled, and false gives enabled.
            IsCopyEditsEnabled = _imageComposerCreator?.CurrentImageComposer?.IsOriginalImageState == false;
        }

        /// <summary>
        /// Navigating to one of the listed modules hides the image-attributes bottom panel. Any
        /// other module leaves the current value as it is.
        /// </summary>
        private void OnModuleChanged(NavigationToViewEnum view)
        {
            switch (view)
            {
                case NavigationToViewEnum.Cards:
                case NavigationToViewEnum.Web:
                case NavigationToViewEnum.ReplaceToPhotoshop:
                case NavigationToViewEnum.SendToPhotoshop:
                case NavigationToViewEnum.SendToLightroom:
                case NavigationToViewEnum.RateReview:
                    BottomPanelIsVisible = false;
                    break;
                default:
                    BottomPanelIsVisible = BottomPanelIsVisible;
                    break;
            }
        }

        /// <summary>
        /// Raised by the ShowOnboarding event and by the first library visit. It shows the intro
        /// page, and the top toolbar is then marked as onboarding-active.
        /// </summary>
        private void OnShowOnboarding()
        {
            IsOnboardingStartPage = true;
            UpdateTopToolBar();
            SetOnboardingVisibility(true);
        }

        /// <summary>
        /// Leaves from the intro page without starting the tour. Both flags end false, so the
        /// toolbar is no longer onboarding-active.
        /// </summary>
        private void OnCloseOnboardingExecute()
        {
            IsOnboardingStartPage = false;
            UpdateTopToolBar();
            SetOnboardingVisibility(false);
        }

        /// <summary>
        /// Moves from the intro page to the tooltip tour. The service's onboarding visibility stays
        /// true across the switch, so listeners such as OnOnboardingVisibilityChanged see no hidden
        /// state in between.
        /// </summary>
        private void OnStartShowToolTipsExecute()
        {
            IsOnboardingStartPage = false;
            ToolTipsIsVisible = true;
            SetOnboardingVisibility(true);
            UpdateTopToolBar();
        }

        /// <summary>
        /// Raised by the tooltip view model when the tour ends. Hiding onboarding here is what lets
        /// a pending OnOnboardingVisibilityChanged open the checklist.
        /// </summary>
        private void OnFinishShowToolTips()
        {
            ToolTipsIsVisible = false;
            SetOnboardingVisibility(false);
            UpdateTopToolBar();
        }

        private void UpdateTopToolBar()
        {
            // Active while either the intro page or the tour is shown. For example, intro true and
            // tooltips false gives true, and both false gives false.
            TopToolbarViewModel.IsOnboardingActive = ToolTipsIsVisible || IsOnboardingStartPage;
        }

        private void SetOnboardingVisibility(bool isVisible)
        {
            _onboardingService.SetOnboardingVisibility(isVisible);
        }

        /// <summary>
        /// Activates the first view, then takes one step through the news gate in TryToShowNews.
        /// </summary>
        public void SetFirstActivatedView()
        {
            SetActivatedView();
            TryToShowNews();
        }

        /// <summary>
        /// News is published only from the second call on. The first call just arms the flag, and
        /// every later call publishes again because the flag is never reset. For example, the first
        /// call does nothing visible, and the second call publishes.
        /// </summary>
        public void TryToShowNews()
        {
            if (_isReadyToShowNews)
            {
                // The current launch number from the DAM settings is sent with the news event.
                _eventAggregator.GetEvent<ShowEvderiaNews>().Publish(SettingsProvider.DAMSettings.LaunchNumber);
                return;
            }

            _isReadyToShowNews = true;
        }

        public void SetActivatedView()
        {
            _navigationModel?.SetFirstActivatedView();
        }

        /// <summary>
        /// Startup path for app arguments. The isStarting flag is passed through to the model
        /// unchanged.
        /// </summary>
        public async Task CheckAppArgsAsync(bool isStarting = false)
        {
            await _model.CheckAppArgsAsync(isStarting).FreeContext();
        }

        /// <summary>
        /// Arguments arriving while the app is running go to the model only outside plugin mode,
        /// and the call is not awaited.
        /// </summary>
        private void CheckAppArgs(IReadOnlyCollection<string> arguments)
        {
            if (!_pluginManager.IsPluginMode)
            {
                _model.CheckAppArgsAsync(arguments).DontAwait();
            }
        }

        public Task SetFirstViewLicenseAsync()
        {
            return _navigationModel.ShowActivationViewAsync();
        }

        /// <summary>
        /// In plugin mode the image comes from the plugin, so the image saved in settings is not
        /// loaded.
        /// </summary>
        public void LoadImageFromSettings()
        {
            if (!_pluginManager.IsPluginMode)
            {
                _model.Loader.LoadImageFromSetting();
            }
        }

        /// <summary>
        /// A change in image load state can end or start the preview-load phase, so editing
        /// permission and panel visibility are recomputed.
        /// </summary>
        private void OnImageLoadStateChanged()
        {
            UpdateIsManipulationEnabled();
            ChangeStripeVisibility();
        }

        private void ChangeStripeVisibility()
        {
            _navigationModel.ChangePanelVisibilityOnModuleChanged();
        }

        /// <summary>
        /// Closes any web page first, then swaps the right-panel view without awaiting it, so this
        /// handler returns before the new view's navigate-to completes.
        /// </summary>
        protected virtual void OnRightPanelCurrentViewChanged(IView currentView)
        {
            WebView = null;
            SetViewAsync(currentView).DontAwaitLogError();
        }

        /// <summary>
        /// Same pattern as the right panel, for the left panel view.
        /// </summary>
        protected virtual void OnLeftPanelCurrentViewChanged(IView currentView)
        {
            WebView = null;
            SetLeftViewAsync(currentView).DontAwaitLogError();
        }

        /// <summary>
        /// The old view is told it was left before it is replaced. The new view's navigate-to is
        /// awaited before editing permission is recomputed, so the permission reflects the state
        /// after the view has loaded.
        /// </summary>
        private async Task SetViewAsync(IView currentView)
        {
            RightPanelCurrentView?.OnNavigateFrom();
            RightPanelCurrentView = currentView;

            if (RightPanelCurrentView != null)
            {
                await RightPanelCurrentView.OnNavigateToAsync().KeepContext();
            }

            UpdateIsManipulationEnabled();
        }

        private async Task SetLeftViewAsync(IView currentView)
        {
            LeftPanelCurrentView?.OnNavigateFrom();
            LeftPanelCurrentView = currentView;

            if (LeftPanelCurrentView != null)
            {
                await LeftPanelCurrentView.OnNavigateToAsync().KeepContext();
            }

            UpdateIsManipulationEnabled();
        }

        /// <summary>
        /// The navigation model supplies the stripe's data context, and the view binds to it
        /// directly.
        /// </summary>
        private void OnCurrentStripeViewModelChanged(object stripeDataContext)
        {
            StripeViewModel = stripeDataContext;
        }

        /// <summary>
        /// Runs on each module switch. Cards turns on the main animation and turns off panel
        /// animations and the drag-and-drop overlay. AIPortraits also turns off panel animations.
        /// </summary>
        private void OnCurrentViewChanged(object currentView)
        {
            CurrentView = currentView;
            IsAnimationVisible = NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Cards);
            IsPanelsAnimationVisible = !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Cards) && !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.AIPortraits);

            // In the library, the first visit after install shows onboarding, and otherwise the
            // checklist is shown. Any other module closes the web view.
            if (NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Gallery))
            {
                HandleMoveModuleNavigation();
            }
            else
            {
                WebView = null;
            }

            IsDragDropOverlayVisible = !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Cards);
        }

        /// <summary>
        /// The start flag is cleared before the plugin check. In plugin mode the first library
        /// visit therefore consumes the flag and goes straight to the checklist. Outside plugin
        /// mode, onboarding is shown and the checklist waits until onboarding hides.
        /// </summary>
        private void HandleMoveModuleNavigation()
        {
            if (SettingsProvider.DAMSettings.IsNeedShowOnboardingOnStart)
            {
                SettingsProvider.DAMSettings.IsNeedShowOnboardingOnStart = false;
                if (!IsPluginMode)
                {
                    OnShowOnboarding();
                    // Subscribed only on this first-visit path. The handler removes itself on the
                    // first hide.
                    _onboardingService.OnboardingVisibilityChanged += OnOnboardingVisibilityChanged;
                    return;
                }
            }
            ShowChecklist();
        }

        private void OnOnboardingVisibilityChanged(bool isVisible)
        {
            if (!isVisible)
            {
                // Unsubscribing before opening the checklist means a later hide, for example after
                // a repeated tour, does not open the checklist again.
                _onboardingService.OnboardingVisibilityChanged -= OnOnboardingVisibilityChanged;
                ShowChecklist();
            }
        }

        private void ShowChecklist()
        {
            _checklistService.OpenChecklistPopup();
        }

        /// <summary>
        /// IsInLibrary is the negation of the right-panel state, so the editing right panel and the
        /// catalog panel are never both shown. For example, with isVisible true in the library
        /// outside plugin mode, Catalog becomes true and Right becomes false. This check uses the
        /// plugin manager's raw mode, which includes the Lightroom plugin.
        /// </summary>
        private void OnRightPanelVisibilityChanged(bool isVisible)
        {
            RightPanelIsVisible = isVisible && !IsInLibrary() && !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.AIPortraits);
            CatalogPanelIsVisible = isVisible && IsInLibrary() && !_pluginManager.IsPluginMode;
        }

        private void OnStripePanelVisibilityChanged(bool isVisible)
        {
            // In crop mode every bottom panel is hidden and the stripe's own flag is left
            // unchanged. Outside crop, the stripe follows the request.
            if (NavigationManager.Instance.IsNotCropMode())
            {
                BottomPanelsIsVisible = true;
                StripePanelIsVisible = isVisible;
            }
            else
            {
                BottomPanelsIsVisible = false;
            }
        }

        private void OnPresetPanelVisibilityChanged(bool isVisible)
        {
            PresetPanelIsVisible = isVisible;
        }

        private void OnMaskingPanelVisibilityChanged(bool isVisible)
        {
            MaskingPanelIsVisible = isVisible;
        }

        private void OnImageAttributesPanelVisibilityChanged(bool isVisible)
        {
            if (NavigationManager.Instance.IsNotCropMode())
            {
                BottomPanelsIsVisible = true;
                // The bottom panel shows if it was requested and the module is neither web-like
                // nor RateReview. It also shows whenever the editing right panel is open, unless
                // the module is one of those listed. For example, with isVisible false, the editor
                // open and a module not in the list, the result is true. In the library with
                // isVisible false, the result is false.
                BottomPanelIsVisible = (isVisible && !IsInWebMode() && !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.RateReview)) 
                                                  || (!IsInLibrary() && !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.AIPortraits) 
                                                                     && !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Cards)
                                                                     && !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Web)
                                                                     && !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.ReplaceToPhotoshop)
                                                                     && !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.SendToPhotoshop)
                                                                     && !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.SendToLightroom)
                                                                     && !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.RateReview));
            }
            else
            {
                BottomPanelsIsVisible = false;
            }
        }

        private void OnLibraryRightPanelVisibilityChanged(bool isVisible, bool animateRightPanel)
        {
            // Reads the catalog field as set by the latest right-panel event, so the library right
            // panel only shows alongside the catalog panel.
            LibraryRightPanelVisible = _catalogPanelIsVisible & isVisible;
         
            // The first request without animation is still animated once and clears the flag.
            // Later requests follow the argument. For example, two calls with false give true,
            // then false.
            if (!animateRightPanel && _isFirstTimeAnimationDisabled)
            {
                IsLibraryRightPanelAnimated = true;
                _isFirstTimeAnimationDisabled = false;
            }
            else
            {
                IsLibraryRightPanelAnimated = animateRightPanel;
            }
        }

        /// <summary>
        /// Web views chosen by the navigation model go through the WebView setter, which handles
        /// navigate-from and navigate-to.
        /// </summary>
        private void OnWebViewChanged(IView view)
        {
            WebView = view;
        }

        private void UpdateIsManipulationEnabled()
        {
            // The panel state is read before the permission is set. The performance mark uses this
            // open state.
            bool isRightPanelStateOpen = _rightPanelNavigationModel.IsRightPanelVisible();
            // Editing is disabled only while the model reports the preview-load state.
            IsManipulationEnabled = !_model.IsPreviewLoadState;
            if (IsManipulationEnabled && isRightPanelStateOpen)
            {
                // Ends the "OpenAndEnableEdit" measurement each time editing becomes enabled with
                // the right panel open, not only the first time.
                _performanceLogger?.WriteLogEnd("OpenAndEnableEdit");
            }
        }

        /// <summary>
        /// Being in the library is defined as the editing right panel being closed.
        /// </summary>
        private bool IsInLibrary() => !_rightPanelNavigationModel.IsRightPanelVisible();

        /// <summary>
        /// Web, SendToPhotoshop and SendToLightroom count as web mode. ReplaceToPhotoshop does not.
        /// </summary>
        private bool IsInWebMode()
        {
            return NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Web) 
                   || NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.SendToPhotoshop)
                   || NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.SendToLightroom);
        }

        /// <summary>
        /// A null rating or the Chinese version does nothing. Otherwise the vote is sent without
        /// awaiting, the thank-you shows at once whatever the send result, and the Rating property
        /// is not changed.
        /// </summary>
        private void SetRatingExecute(int? rating)
        {
            if (rating == null || _applicationInfo.IsChineseVersion)
                return;


            _evderiaAPIHelper.SendVote(rating.Value).DontAwait();
            IsNpsThankYouVisible = true;
        }

        /// <summary>
        /// Closing hides both the prompt and the thank-you message, whichever is showing.
        /// </summary>
        private void NpsCloseCommandExecute()
        {
            IsNpsThankYouVisible = false;
            IsNpsVisible = false;
        }

        /// <summary>
        /// The copy button is hidden first, and then the gallery command copies the adjustments.
        /// </summary>
        private void CopyEditsCommandExecute()
        {
            IsCopyEditsVisible = false;
            _galleryCommandManager.CopyAdjustment.Execute();
        }

        /// <summary>
        /// Pastes through the gallery command manager. The visibility of the copy button is left to
        /// the close command and the catalog or copy events.
        /// </summary>
        private void PasteEditsCommandExecute()
        {
            _galleryCommandManager.PasteAdjustment.Execute();
        }

        private void ClosePasteEditsCommandExecute()
        {
            IsCopyEditsVisible = true;
        }

        private void OnCatalogChanged(string catalogName)
        {
            IsCopyEditsVisible = true;
        }

        private void OnSelectedImageChanged(SelectedImageChangedParameters parameters)
        {
            RaisePropertyChanged(nameof(SelectedImageName));
        }

        private void OnAdjustmentCopiedStateChanged()
        {
            IsCopyEditsVisible = false;
        }

        /// <summary>
        /// Dropped files are opened through the DAM files command only when the projects view is
        /// off. In the projects view the drop is ignored.
        /// </summary>
        private void AddDraggedImagesExecute(List<string> files)
        {
            if (!_damSettings.IsProjectsView)
            {
                _damFilesCommandManager.OpenDraggedImagesToNonEmptyProject.Execute(files);
            }
        }
    }
}
