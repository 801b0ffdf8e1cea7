/*
 * Drives the bottom toolbar of the image view: zoom and fit-to-screen, quick and split compare,
 * reset of adjustments, save-as-preset, film strip and gallery toggles, and the sort settings
 * menu. The constructor builds its helper models and takes shared command managers from the global
 * mediator container; Init then subscribes to aggregator events, toolbar-enable callbacks,
 * composer storage events and node changes. Init also installs handlers on the shared content
 * commands, so the same zoom and compare actions can run through the mediator as well as through
 * this view model's own commands. The selected image, gallery visibility, current module and
 * whether a composer exists feed the can-execute checks. Zoom requests go from the zoom menu to
 * ImageSettingsModel, and mode and scale changes come back here through callbacks that update the
 * menu and the bound flags.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Web.Helpers;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Storages;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Sorting;
using FenteNo.DAM.Infrastructure.DataModels;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.UI.Interfaces;
using TalleLin.Core.Templates.Interfaces;
using System;
using System.Threading.Tasks;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Managers;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Settings;
using Common.Web.Licensing;
using Common.Infrastructure.ApplicationEnvironment;
using FenteNo.UI.Models;

namespace FenteNo.UI.ViewModels.BottomPanel
{
    public partial class ImageSettingsViewModel : ObservableItem, IToolBarViewModel, ICompareSettingsViewModel
    {
        #region Fields

        private readonly DAMStorage _damStorage;
        private readonly IEventAggregator _eventAggregator;
        private readonly IImageComposerStorage _imageComposerStorage;
        private readonly IPresetsProvider _templatesCreator;
        private readonly SettingsToolbarEnableModel _settingsToolbarEnableModel;
        private readonly ImageSettingsModel _imageSettingsModel;
        /// <summary>
        /// Also exposed as ZoomMenuViewModel after Init; the scale callbacks write straight to this
        /// field, while the zoom commands go through the property.
        /// </summary>
        private readonly ZoomMenuValuesViewModel _zoomDevelopMenuValuesViewModel;
        private readonly GalleryCommandManager _galleryCommands;
        private readonly IRenderManager _renderManager;
        private readonly INavigationManager _navigationManager;
        private readonly INodeManager _nodeManager;
        private readonly GallerySettingsViewModel _gallerySettingsViewModel;
        private readonly ICommonCommandMediatorContainer _mediatorContainer;
        private readonly PanelsVisibilityCommandManager _panelsVisibilityCommands;
        private readonly FilesCommandManager _filesCommands;
        /// <summary>
        /// Kept so the handler attached in InitSortSettings stays reachable from this instance; the
        /// bound menu is exposed through SortSettingsMenuItems.
        /// </summary>
        private DefaultSortSettingsMenuItems _defaultSortSettingsMenuItems;
        private SortSettingsMenuItems _sortSettingsMenuItems;

        /// <summary>
        /// Current split compare state; SplitCompareCommandExecute reads this flag as the state to
        /// apply, so it must be set before that call.
        /// </summary>
        private bool _isSplitCompare;
        private bool _isQuickCompare;
        /// <summary>
        /// When set, IsZoomMenuEnabled reports false whatever _isZoomMenuEnabled holds.
        /// </summary>
        private bool _isBlockedByLicense;
        private bool _isOnboardingVisible;
        private bool _quickPreviewIsVisible;
        private bool _splitCompareIsVisible;
        private bool _isZoomMenuEnabled;
        private bool _isLiteVersion;
        private DelegateCommand _zoomInCommand;
        private DelegateCommand _zoomOutCommand;
        private DelegateCommand _showHideFilmStripCommand;
        private DelegateCommand _revertToOriginalCommand;
        private DelegateCommand _revertToOriginalNewCommand;
        private DelegateCommand _zoomCommand;
        private DelegateCommand _fitToScreenCommand;
        private DelegateCommand _saveAsPresetCommand;
        private DelegateCommand _splitCompareCommand;
        private DelegateCommand _showHideGalleryCommand;
        private DelegateCommand<bool?> _quickCompareCommand;
        /// <summary>
        /// Last selected image, taken from SelectedImageModelChanged; null when nothing is
        /// selected, and then fit-to-screen and the zoom menu are disabled.
        /// </summary>
        private IDAMImageModel _imageModel;

        #endregion


        #region  ZoomDP - implementation

        private IZoomMenuViewModel _zoomMenuViewModel;
        private ZoomModeEnum _zoomMode;

        #endregion


        #region Bindable Commands

        /// <summary>
        /// Each command is created on first access and cached in its field, so later
        /// RaiseCanExecuteChanged calls reach the same instance the view bound to.
        /// </summary>
        public DelegateCommandBase SaveAsPresetCommand
            => _saveAsPresetCommand ?? (_saveAsPresetCommand = new DelegateCommand(SaveAsPresetCommandExecute, SaveAsPresetCommandCanExecute));

        public DelegateCommand RevertToOriginalCommand
            => _revertToOriginalCommand ?? (_revertToOriginalCommand = new DelegateCommand(RevertToOriginalCommandExecute, RevertToOriginalCanExecute));

        public DelegateCommand RevertToOriginalNewCommand
            => _revertToOriginalNewCommand ?? (_revertToOriginalNewCommand = new DelegateCommand(RevertToOriginalNewCommandExecute, RevertToOriginalNewCommandCanExecute));

        public DelegateCommand<bool?> QuickCompareCommand
            => _quickCompareCommand ?? (_quickCompareCommand = new DelegateCommand<bool?>(QuickCompareCommandExecute, QuickCompareCommandCanExecute));

        public DelegateCommand SplitCompareCommand
            => _splitCompareCommand ?? (_splitCompareCommand = new DelegateCommand(SplitCompareCommandExecute, SplitCompareCommandCanExecute));

        public DelegateCommand ZoomCommand
            => _zoomCommand ?? (_zoomCommand = new DelegateCommand(ZoomCommandExecute, ZoomCommandCanExecute));

        public DelegateCommand FitToScreenCommand
            => _fitToScreenCommand ?? (_fitToScreenCommand = new DelegateCommand(FitToScreen, FitToScreenCommandCanExecute));

        public DelegateCommand ZoomInCommand
            => _zoomInCommand ?? (_zoomInCommand = new DelegateCommand(ZoomInCommandExecute, ZoomInCommandCanExecute));

        public DelegateCommand ZoomOutCommand
            => _zoomOutCommand ?? (_zoomOutCommand = new DelegateCommand(ZoomOutCommandExecute, ZoomOutCommandCanExecute));

        /// <summary>
        /// Built without a can-execute check, so it reports itself as always executable;
        /// OnNavigationModuleChanged still raises CanExecuteChanged on it.
        /// </summary>
        public DelegateCommand ShowHideFilmStripCommand
            => _showHideFilmStripCommand ?? (_showHideFilmStripCommand = new DelegateCommand(ShowHideFilmStripCommandExecute));

        public DelegateCommand ShowHideGalleryCommand
            => _showHideGalleryCommand ?? (_showHideGalleryCommand = new DelegateCommand(ShowHideGalleryCommandExecute, ShowHideGalleryCommandCanExecute));

        #endregion

        public GallerySettingsViewModel GallerySettingsViewModel => _gallerySettingsViewModel;

        public bool QuickPreviewIsVisible 
        { 
            get => _quickPreviewIsVisible;
            set => SetProperty(ref _quickPreviewIsVisible, value);
        }

        public bool SplitCompareIsVisible 
        {
            get => _splitCompareIsVisible;
            set => SetProperty(ref _splitCompareIsVisible, value);
        }

        public bool IsOnboardingVisible 
        { 
            get => _isOnboardingVisible;
            set => SetProperty(ref _isOnboardingVisible, value);
        }

        public bool IsZoomMenuEnabled
        {
            // Combines the stored flag with the license block, so a module change can disable zoom
            // without overwriting the stored value; setters of either flag call
            // RaisePropertyChanged on this name so the view re-reads it.
            get => _isZoomMenuEnabled && !_isBlockedByLicense;
            set => SetProperty(ref _isZoomMenuEnabled, value);
        }

        public bool IsQuickCompare
        {
            get => _isQuickCompare;
            set => SetProperty(ref _isQuickCompare, value);
        }

        public bool IsSplitCompare
        {
            get => _isSplitCompare;
            set => SetProperty(ref _isSplitCompare, value);
        }

        public bool IsBlockedByLicense
        {
            get => _isBlockedByLicense;
            set => SetProperty(ref _isBlockedByLicense, value);
        }

        #region  ZoomDP - implementation

        public IZoomMenuViewModel ZoomMenuViewModel
        {
            get => _zoomMenuViewModel;
            set => SetProperty(ref _zoomMenuViewModel, value);
        }

        public ZoomModeEnum ZoomMode
        {
            get => _zoomMode;
            set => SetProperty(ref _zoomMode, value);
        }

        public bool IsLiteVersion
        {
            get => _isLiteVersion;
            set => SetProperty(ref _isLiteVersion, value);
        }

        #endregion

        private bool _isFilmStripVisible;
        public bool IsFilmStripVisible
        {
            get => _isFilmStripVisible;
            set => SetProperty(ref _isFilmStripVisible, value);
        }

        private bool _isGalleryVisible;
        public bool IsGalleryVisible
        {
            get => _isGalleryVisible;
            set => SetProperty(ref _isGalleryVisible, value);
        }

        private bool _isFitToScreen;
        public bool IsFitToScreen
        {
            get => _isFitToScreen;
            set => SetProperty(ref _isFitToScreen, value);
        }

        private bool _isPluginMode;
        public bool IsPluginMode
        {
            get => _isPluginMode;
            set => SetProperty(ref _isPluginMode, value);
        }

        public SortSettingsMenuItems SortSettingsMenuItems
        {
            get => _sortSettingsMenuItems;
            private set => SetProperty(ref _sortSettingsMenuItems, value);
        }

        /// <summary>
        /// All collaborators are stored before Init runs, because Init wires events and mediator
        /// handlers that use every one of these fields.
        /// </summary>
        public ImageSettingsViewModel(
            IEventAggregator eventAggregator,
            IRenderManager renderManager,
            ISettingsButtonsStateManager settingsButtonsStateManager,
            INodeManager nodeManager,
            INavigationManager navigationManager,
            IPluginHelper pluginHelper,
            ILicenseChecker licenseChecker,
            IImageComposerStorage imageComposerStorage,
            DAMStorage damStorage,
            IPresetsProvider templatesCreator,
            PreferredItemHeightManager preferredItemHeightManager,
            IDAMSettings damSettings,
            IDispatcher dispatcher
            )
        {
            _damStorage = damStorage;
            _eventAggregator = eventAggregator;
            _imageComposerStorage = imageComposerStorage;
            _templatesCreator = templatesCreator;
            _renderManager = renderManager;
            _nodeManager = nodeManager;
            _navigationManager = navigationManager;
            _gallerySettingsViewModel = new GallerySettingsViewModel(preferredItemHeightManager, damSettings);
            // Command managers come from the process-wide CommandMediatorContainer singleton
            // rather than from the constructor, so other components that use the same container
            // share these command objects.
            _galleryCommands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().GalleryCommands;
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _panelsVisibilityCommands = _mediatorContainer.PanelsVisibilityCommands;
            _filesCommands = _mediatorContainer.FilesCommands;
            _settingsToolbarEnableModel = new SettingsToolbarEnableModel(_eventAggregator, settingsButtonsStateManager, navigationManager, pluginHelper, _mediatorContainer, dispatcher);
            _imageSettingsModel = new ImageSettingsModel(damStorage, renderManager, _mediatorContainer, _imageComposerStorage);
            _zoomDevelopMenuValuesViewModel = new ZoomMenuValuesViewModel();
            licenseChecker.IsLiteVersionChanged += OnIsLiteVersionChanged;
            // Plugin mode is shown only for hosts other than the Lightroom plugin; in the
            // Lightroom plugin, or outside plugin mode, the flag is false.
            IsPluginMode = pluginHelper.IsPluginMode && !pluginHelper.IsLightroomPlugin;
            Init();
        }

        private void OnIsLiteVersionChanged(bool isLiteVersion)
        {
            IsLiteVersion = isLiteVersion;
        }

        /// <summary>
        /// Subscribes to events, installs mediator handlers and wires the zoom menu to the image
        /// settings model; it runs once, from the constructor.
        /// </summary>
        private void Init()
        {
            // The aggregator subscriptions deliver on the UI thread, and passing false for
            // keepSubscriberReferenceAlive lets Prism hold only a weak reference to this view
            // model.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationModuleChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<FilmStripVisibilityChanged>().Subscribe(OnFilmStripVisibilityChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, ThreadOption.UIThread, false);

            _settingsToolbarEnableModel.ImageQuickCompareCanExecuteAction += RaiseImageQuickCompareCanExecute;
            _settingsToolbarEnableModel.SplitCompareCanExecuteAction += RaiseSplitCompareCanExecute;
            _settingsToolbarEnableModel.ViewModuleChanged += OnModuleChanged;
            _settingsToolbarEnableModel.ZoomCanExecuteAction += RaiseZoomCanExecute;
            _settingsToolbarEnableModel.ZoomInCanExecuteAction += RaiseZoomInCanExecute;
            _settingsToolbarEnableModel.ZoomOutCanExecuteAction += RaiseZoomOutCanExecute;

            // Plain assignment replaces any handler already set on these shared content commands,
            // so the most recently built instance of this class owns them.
            _mediatorContainer.ContentCommands.SplitCompare.ActionExecute = OnSplitCompareCommand;
            _mediatorContainer.ContentCommands.QuickCompare.ActionExecute = OnQuickCompareCommand;
            _mediatorContainer.ContentCommands.ZoomOut.ActionExecute = ZoomOutCommandExecute;
            _mediatorContainer.ContentCommands.ZoomIn.ActionExecute = ZoomInCommandExecute;
            _mediatorContainer.ContentCommands.FitToScreen.ActionExecute = FitToScreen;
            _mediatorContainer.ContentCommands.Zoom100.ActionExecute = Zoom100;
            _mediatorContainer.ContentCommands.ZoomIn.FunctionCanExecute = ZoomInCommandCanExecute;
            _mediatorContainer.ContentCommands.ZoomOut.FunctionCanExecute = ZoomOutCommandCanExecute;
            _mediatorContainer.ContentCommands.FitToScreen.FunctionCanExecute = FitToScreenZoom100CanExecute;
            _mediatorContainer.ContentCommands.Zoom100.FunctionCanExecute = FitToScreenZoom100CanExecute;

            // The gallery command uses += instead, so these handlers are added beside any others
            // already attached to the same command.
            _galleryCommands.NavigateToGalleryModeView.ActionExecute += ShowHideGalleryCommandExecute;
            _galleryCommands.NavigateToGalleryModeView.FunctionCanExecute += ShowHideGalleryCommandCanExecute;

            // Zoom menu requests are forwarded to the image settings model, which reports back
            // through the three callbacks assigned below.
            _zoomDevelopMenuValuesViewModel.Zoom += _imageSettingsModel.ZoomValueChange;
            _zoomDevelopMenuValuesViewModel.ZoomIn += _imageSettingsModel.ZoomIn;
            _zoomDevelopMenuValuesViewModel.ZoomOut += _imageSettingsModel.ZoomOut;
            // The menu takes its zoom-in and zoom-out availability from the image settings model,
            // and ZoomInCommandCanExecute and ZoomOutCommandCanExecute later ask the menu for it.
            _zoomDevelopMenuValuesViewModel.IsCanZoomIn = _imageSettingsModel.IsCanZoomIn;
            _zoomDevelopMenuValuesViewModel.IsCanZoomOut = _imageSettingsModel.IsCanZoomOut;
            _imageSettingsModel.ZoomModeChanged = ZoomModeChanged;
            _imageSettingsModel.FitToScreenScaleChanged = FitToScreenScaleChanged;
            _imageSettingsModel.ZoomScaleChanged = ZoomScaleChanged;
            ZoomMenuViewModel = _zoomDevelopMenuValuesViewModel;

            // Starting value based only on the toolbar state; once an image is selected,
            // RaiseZoomCanExecute also requires a loaded image that is not lost.
            IsZoomMenuEnabled = _settingsToolbarEnableModel.GetIsZoomCanExecute();

            _imageComposerStorage.ComposerChanged += OnComposerChanged;
            _imageComposerStorage.ComposerLoading += OnComposerLoading;
            _imageComposerStorage.ComposerCleaning += OnComposerCleaning;
            _nodeManager.NodeNavigator.CurrentNodeChanged += OnCurrentNodeChanged;

            InitSortSettings();
        }

        /// <summary>
        /// Copies the sort order from the newly current node's image filter into the menu, so the
        /// menu shows the settings of the node being viewed.
        /// </summary>
        private void OnCurrentNodeChanged(CatalogNodeModel model)
        {
            SortSettingsMenuItems.SetSortSettings(model.ImagesFilter.GetSortSettings());
        }

        /// <summary>
        /// Creates the default sort menu, hooks its change event and publishes it through the
        /// bindable property.
        /// </summary>
        private void InitSortSettings()
        {
            _defaultSortSettingsMenuItems = new DefaultSortSettingsMenuItems();
            _defaultSortSettingsMenuItems.SortSettingsChanged += OnSortSettingsChanged;

            SortSettingsMenuItems = _defaultSortSettingsMenuItems;
        }

        /// <summary>
        /// Writes a sort choice from the menu back to the current node; when there is no node
        /// manager or current node, the choice is not stored.
        /// </summary>
        private void OnSortSettingsChanged(SortSettingsDataModel sortSettings)
        {
            _nodeManager?.CurrentNode?.SetSortSettings(sortSettings);
        }

        /// <summary>
        /// A new composer makes compare possible again: it publishes SplitCompareEnabled, refreshes
        /// both compare commands and makes the view re-read IsZoomMenuEnabled.
        /// </summary>
        private void OnComposerChanged(IImageComposer composer)
        {
            _eventAggregator.GetEvent<Common.Infrastructure.Events.TopToolbarEnabledEvents.SplitCompareEnabled>().Publish(true);
            RaiseImageQuickCompareCanExecute();
            RaiseSplitCompareCanExecute();
            RaisePropertyChanged(nameof(IsZoomMenuEnabled));
        }

        /// <summary>
        /// Split compare is ended before a new composer loads, so the model is told to leave
        /// compare mode while the old image is still current.
        /// </summary>
        private void OnComposerLoading()
        {
            FinishSplitCompare();
        }

        /// <summary>
        /// Split compare is ended when the composer is cleared; the compare commands are then
        /// refreshed and turn disabled because CurrentImageComposer is checked by both can-execute
        /// methods.
        /// </summary>
        private void OnComposerCleaning(IImageComposer composer)
        {
            FinishSplitCompare();
            RaiseImageQuickCompareCanExecute();
            RaiseSplitCompareCanExecute();
        }

        private void OnNavigationModuleChanged(NavigationToViewEnum mode)
        {
            if (mode == NavigationToViewEnum.DAMMode)
            {
                ShowHideFilmStripCommand?.RaiseCanExecuteChanged();
            }
        }

        private void OnFilmStripVisibilityChanged(bool isVisible)
        {
            IsFilmStripVisible = isVisible;
        }

        /// <summary>
        /// A null parameters object clears the stored image, which disables fit-to-screen and the
        /// zoom menu when the refreshes below run.
        /// </summary>
        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            _imageModel = parameters?.SelectedModel;

            FitToScreenCommand?.RaiseCanExecuteChanged();
            RaiseZoomCanExecute();
        }

        private bool RevertToOriginalCanExecute()
        {
            return false;
        }

        private void RevertToOriginalCommandExecute()
        {
            
        }

        private void RevertToOriginalNewCommandExecute()
        {
            ResetAdjustmentExecute();
        }

        /// <summary>
        /// Reset is delegated to the gallery's ResetAdjustment command, and
        /// RevertToOriginalNewCommandCanExecute asks the same command, so both stay in step.
        /// </summary>
        private void ResetAdjustmentExecute()
        {
            _galleryCommands.ResetAdjustment.Execute();
        }

        private bool RevertToOriginalNewCommandCanExecute()
        {
            return _galleryCommands.ResetAdjustment.CanExecute();
        }

        /// <summary>
        /// Enabled only when a composer exists and it reports changes other than an applied preset;
        /// with no composer the ?? turns null into false.
        /// </summary>
        private bool SaveAsPresetCommandCanExecute()
        {
            return _imageComposerStorage.CurrentImageComposer?.HasChangesExceptPreset() ?? false;
        }

        /// <summary>
        /// Opens the user presets panel first, then yields so the rest runs later on the captured
        /// context after work already queued there, and only then creates a template with the
        /// translated default name.
        /// </summary>
        private async void SaveAsPresetCommandExecute()
        {
            _panelsVisibilityCommands.ShowUserPresets.Execute();

            await Task.Yield();

            _templatesCreator.CreateTemplate(
                "My Preset".Translate()
            );
        }

        /// <summary>
        /// The parameter is ignored: quick compare needs both the toolbar permission and a loaded
        /// composer.
        /// </summary>
        private bool QuickCompareCommandCanExecute(bool? isQuickCompare)
        {
            return _settingsToolbarEnableModel.GetIsImageQuickCompareCanExecute() && _imageComposerStorage.CurrentImageComposer != null;
        }

        private bool SplitCompareCommandCanExecute()
        {
            return _settingsToolbarEnableModel.GetIsSplitCompareCanExecute() && _imageComposerStorage.CurrentImageComposer != null;
        }

        /// <summary>
        /// Null means switch off: only the flag is cleared, and the image settings model is not
        /// called. For true or false the model is called only when the value differs from
        /// IsQuickCompare, for example true while it is false turns it on and sends one
        /// QUICK_COMPARE analytics event; a repeated true does nothing.
        /// </summary>
        private void QuickCompareCommandExecute(bool? isVisible)
        {
            if (!isVisible.HasValue)
            {
                SetImageQuickCompare(false);

                return;
            }

            bool isVisibleValue = isVisible == true;

            if (IsQuickCompare != isVisibleValue)
            {
                SetImageQuickCompare(isVisibleValue);
                _imageSettingsModel.ImageQuickCompareExecute(isVisibleValue);

                if (isVisibleValue)
                    Analytics.Send(AnalyticsEventsEnum.QUICK_COMPARE, null);
            }
        }

        /// <summary>
        /// Ends split compare only when it is active: the flag is cleared first, so
        /// SplitCompareCommandExecute passes false to the model and no analytics event is sent.
        /// </summary>
        private void FinishSplitCompare()
        {
            if (IsSplitCompare)
            {
                IsSplitCompare = false;
                SplitCompareCommandExecute();
            }
        }

        /// <summary>
        /// Applies the current IsSplitCompare value to the model and reports analytics only when
        /// compare is being turned on.
        /// </summary>
        private void SplitCompareCommandExecute()
        {
            _imageSettingsModel.ImageSplitCompareExecute(IsSplitCompare);

            if (IsSplitCompare)
                Analytics.Send(AnalyticsEventsEnum.SPLIT_COMPARE, null);
        }

        /// <summary>
        /// Returns early only when quick compare is already on and on is requested; every other
        /// input is written to IsQuickCompare.
        /// </summary>
        private void SetImageQuickCompare(bool isVisible)
        {
            if (IsQuickCompare && IsQuickCompare == isVisible)
                return;

            IsQuickCompare = isVisible;
        }

        /// <summary>
        /// Mediator entry point: passes the negated state, so each call toggles quick compare
        /// through the normal checks and analytics.
        /// </summary>
        private void OnQuickCompareCommand()
        {
            QuickCompareCommandExecute(!IsQuickCompare);
        }

        /// <summary>
        /// Mediator entry point: flips the flag first and then applies it, because
        /// SplitCompareCommandExecute reads the flag rather than taking a value.
        /// </summary>
        private void OnSplitCompareCommand()
        {
            IsSplitCompare = !IsSplitCompare;
            SplitCompareCommandExecute();
        }

        /// <summary>
        /// Sets the onboarding flag for the view and passes the same value to the enable model,
        /// which decides which toolbar buttons stay enabled during onboarding.
        /// </summary>
        public void SetOnboardingView(bool isOnboardingView)
        {
            IsOnboardingVisible = isOnboardingView;

            _settingsToolbarEnableModel.SetEnabledForOnboarding(isOnboardingView);
        }

        private void RaiseImageQuickCompareCanExecute()
        {
            QuickCompareCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// After refreshing the command, an active split compare is ended if the command is no
        /// longer executable, so compare cannot stay on once its button is disabled.
        /// </summary>
        private void RaiseSplitCompareCanExecute()
        {
            SplitCompareCommand.RaiseCanExecuteChanged();

            if (!SplitCompareCommand.CanExecute())
                FinishSplitCompare();
        }

        /// <summary>
        /// Runs the zoom menu's own command, then refreshes zoom in and out, since the new scale
        /// can change their limits. A value the user entered is also reported to the render
        /// manager's image state as a user action.
        /// </summary>
        private void ZoomCommandExecute()
        {
            ZoomMenuViewModel.ZoomCommandExecute();
            RaiseZoomCommandsCanExecute();

            if (_zoomDevelopMenuValuesViewModel.IsUserSetValue)
            {
                RaiseUserMadeAction();
            }
        }

        private void ZoomOutCommandExecute()
        {
            ZoomMenuViewModel.ZoomOutCommandExecute();
            RaiseZoomCommandsCanExecute();
        }

        private void ZoomInCommandExecute()
        {
            ZoomMenuViewModel.ZoomInCommandExecute();
            RaiseZoomCommandsCanExecute();
        }

        /// <summary>
        /// Fit and 100% change the zoom mode on the render manager's image state; with no image
        /// state the null-conditional makes them do nothing.
        /// </summary>
        private void FitToScreen()
        {
            _renderManager?.ImageState?.ZoomModeChange(ZoomModeEnum.ToScreen);
        }

        private void Zoom100()
        {
            _renderManager?.ImageState?.ZoomModeChange(ZoomModeEnum.Original);
        }

        private bool ZoomCommandCanExecute()
        {
            return _settingsToolbarEnableModel.GetIsZoomCanExecute() &&
                   ZoomMenuViewModel.ZoomCommandCanExecute();
        }

        /// <summary>
        /// The null-conditional makes this false both for a video and for no selection: with
        /// SelectedModel null the comparison is null != false, which is true, so the method returns
        /// false; only a selected non-video image reaches the last check.
        /// </summary>
        private bool ZoomOutCommandCanExecute()
        {
            if (IsGalleryVisible)
                return false;

            if (_damStorage.SelectedModel?.IsVideo != false)
                return false;

            return _settingsToolbarEnableModel.GetIsZoomCanExecute() &&
                   ZoomMenuViewModel.ZoomOutCommandCanExecute();
        }

        private bool ZoomInCommandCanExecute()
        {
            if (IsGalleryVisible)
                return false;

            if (_damStorage.SelectedModel?.IsVideo != false)
                return false;

            return _settingsToolbarEnableModel.GetIsZoomCanExecute() &&
                   ZoomMenuViewModel.ZoomInCommandCanExecute();
        }

        /// <summary>
        /// Check for the toolbar's fit button: it needs the gallery hidden and a stored image that
        /// is not lost. The mediator's fit command uses FitToScreenZoom100CanExecute instead.
        /// </summary>
        private bool FitToScreenCommandCanExecute()
        {
            return !IsGalleryVisible
                && _imageModel != null 
                && !_imageModel.IsLost;
        }

        /// <summary>
        /// Shared check for the mediator's fit and 100% commands: gallery hidden, a selected
        /// non-video image, using the same null rule as the zoom in and out checks, and toolbar
        /// zoom allowed.
        /// </summary>
        private bool FitToScreenZoom100CanExecute()
        {
            if (IsGalleryVisible)
                return false;

            if (_damStorage.SelectedModel?.IsVideo != false)
                return false;

            return _settingsToolbarEnableModel.GetIsZoomCanExecute();
        }

        private void ShowHideFilmStripCommandExecute()
        {
            _panelsVisibilityCommands.FilmStripVisibilityChange.Execute();
        }

        /// <summary>
        /// In the associated-photo module the button runs the files Open command, if one is set,
        /// and reports DAM_SWITCH with one label; everywhere else it shows the gallery and reports
        /// DAM_SWITCH with a different label.
        /// </summary>
        private void ShowHideGalleryCommandExecute()
        {
            if (_navigationManager.IsCurrentModule(NavigationToViewEnum.AssociatedPhoto))
            {
                _filesCommands.Open?.Execute();

                Analytics.Send(AnalyticsEventsEnum.DAM_SWITCH, "SIV");

                return;
            }

            _panelsVisibilityCommands.ShowGallery.Execute();

            Analytics.Send(AnalyticsEventsEnum.DAM_SWITCH, "Grid");
        }

        /// <summary>
        /// Disabled in crop mode and in the email and print modules; otherwise enabled.
        /// </summary>
        private bool ShowHideGalleryCommandCanExecute()
        {
            return _navigationManager.IsNotCropMode() &&
                   !_navigationManager.IsCurrentModule(NavigationToViewEnum.EmailClient) &&
                   !_navigationManager.IsCurrentModule(NavigationToViewEnum.ToPrintModule);
        }

        private void ZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomMode = zoomMode;
        }

        /// <summary>
        /// Called by the image settings model on every scale change: updates the menu's display and
        /// sets IsFitToScreen when the menu judges the new scale equal to the fit value.
        /// </summary>
        private void ZoomScaleChanged(double value)
        {
            _zoomDevelopMenuValuesViewModel.ZoomScaleChanged(value);
            IsFitToScreen = _zoomDevelopMenuValuesViewModel.IsFitToScreen(value);
        }

        /// <summary>
        /// Stores the fit-to-screen scale in the menu and refreshes zoom in and out, whose limits
        /// can depend on that value.
        /// </summary>
        private void FitToScreenScaleChanged(double value)
        {
            _zoomDevelopMenuValuesViewModel.SetFitToScreenValue(value);
            RaiseZoomCommandsCanExecute();
        }

        /// <summary>
        /// Runs when the enable model reports a module change. The color module sets the license
        /// block, which disables the zoom menu; email and print hide both compare buttons;
        /// associated photo marks the gallery visible. Any other module shows both buttons, hides
        /// the gallery and re-raises IsZoomMenuEnabled.
        /// </summary>
        private void OnModuleChanged(NavigationToViewEnum navigationToViewEnum)
        {
            switch (navigationToViewEnum)
            {
                case NavigationToViewEnum.ColorModule:
                    if (!IsBlockedByLicense)
                        SetTrialState(true);
                    break;
                case NavigationToViewEnum.EmailClient:
                    QuickPreviewIsVisible = false;
                    SplitCompareIsVisible = false;
                    break;
                case NavigationToViewEnum.PrintModule:
                    QuickPreviewIsVisible = false;
                    SplitCompareIsVisible = false;
                    break;
                case NavigationToViewEnum.AssociatedPhoto:
                    IsGalleryVisible = true;
                    break;
                default:
                    SplitCompareIsVisible = true;
                    RaisePropertyChanged(nameof(IsZoomMenuEnabled));
                    QuickPreviewIsVisible = true;
                    IsGalleryVisible = false;
                    break;
            }
        }

        /// <summary>
        /// Stores the block flag and re-raises IsZoomMenuEnabled, because its getter depends on
        /// this flag.
        /// </summary>
        private void SetTrialState(bool state)
        {
            IsBlockedByLicense = state;
            RaisePropertyChanged(nameof(IsZoomMenuEnabled));
        }

        /// <summary>
        /// Besides refreshing the zoom command, recomputes the stored zoom-menu flag: the toolbar
        /// must allow zoom and a stored image must exist and not be lost.
        /// </summary>
        private void RaiseZoomCanExecute()
        {
            ZoomCommand?.RaiseCanExecuteChanged();

            IsZoomMenuEnabled = _settingsToolbarEnableModel.GetIsZoomCanExecute() && _imageModel != null && !_imageModel.IsLost;
        }

        private void RaiseZoomCommandsCanExecute()
        {
            RaiseZoomInCanExecute();
            RaiseZoomOutCanExecute();
        }

        private void RaiseZoomInCanExecute()
        {
            ZoomInCommand?.RaiseCanExecuteChanged();
        }

        private void RaiseZoomOutCanExecute()
        {
            ZoomOutCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Reports the zoom as a user action to the render manager's image state; nothing happens
        /// when there is no image state.
        /// </summary>
        private void RaiseUserMadeAction()
        {
            _renderManager.ImageState?.RaiseUserMadeAction();
        }
    }
}
