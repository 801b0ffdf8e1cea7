/*
 * Drives the develop side panel: it tracks which tool tab is open, reacts to navigation, layer,
 * masking, preset, histogram and user-change events, and exposes the undo/redo, panel-toggle and
 * help-menu commands the view binds to. Tab switches go through NavigateToTab or
 * ChangeTabCommandAsync into the base ChangeTabCommandExecuteAsync, and the ChangeTabAsync
 * override records the new button in _currentButton and saves the tab. When the panel is hidden,
 * ExpandFilter attaches a one-shot handler to TabLoaded and navigates to Develop; OnNavigateTo
 * then raises TabLoaded so Expand runs and detaches it. OnNavigationStarted reads _currentMode as
 * the previous mode before overwriting it. Each help command opens a URL, publishes an event,
 * shows a window or starts a process, and sends a help-menu analytics event.
 */
using System;
using System.IO.Abstractions;
using System.Threading.Tasks;
using System.Timers;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Common.ProcessHelper;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.Events.LayersEvents;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Settings;
using FenteNo.RightPanel.ViewModels;
using FenteNo.RightPanel.ViewModels.Histogram;
using FenteNo.RightPanel.ViewModels.Tabs;
using FenteNo.DAM.About.Views;
using FenteNo.DAM.Core.Documents;
using FenteNo.DAM.Core.Mediators;
using TalleLin.UI.Models.RightPanel;
using TalleLin.UI.ViewModels.Checklist;
using FenteNo.Filters;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.Tabs;
using FenteNo.Filters.Tabs.Buttons;
using FenteNo.Filters.Tabs.Content.Interfaces;
using FenteNo.Filters.ViewModels;
using TalleLin.Core.Templates.Navigation;
using Unity;
using Prism.Commands;
using Prism.Events;
using Microsoft.Xaml.Behaviors.Media;
using Prism;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using TalleLin.UI.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Web.Licensing;

#nullable enable
namespace TalleLin.UI.ViewModels.RightPanel
{
    /// <summary>
    /// Plugs into DevelopViewModelBase's tab flow through the overrides below, which the base calls
    /// during tab changes, masking updates and back navigation.
    /// </summary>
    public class L5DevelopViewModel : DevelopViewModelBase, IDevelopViewModel
    {
        private const string SystemInfoExeName = "SystemInfo.exe";
        /// <summary>
        /// Built by plain string concatenation, so the executing-folder path must already end with
        /// a separator or the file name is joined onto the folder's last segment.
        /// </summary>
        private readonly string _systemInfoExePath;
        private readonly IDispatcher _dispatcher;
        private readonly INavigationManager _navigationManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IImageComposerStorage _imageComposerStorage;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        private readonly ICommonCommandMediatorContainer _mediatorContainer;
        private readonly IDAMCommandMediatorContainer _damMediatorContainer;
        private readonly IHistogramManager _histogramManager;
        private readonly ICommonSettings _commonSettings;
        private readonly IOnlineUrls _onlineUrls;
        private readonly IInstrumentCollapser _collapser;
        private readonly IInstrumentExpander _instrumentExpander;
        private readonly IPathsProvider _pathProvider;
        private readonly IFileSystem _fileSystem;
        private readonly IUpdateDialog _updateDialog;
        private readonly IApplicationInfo _applicationInfo;
        private readonly ISpecialWebHelper _specialWebHelper;
        private readonly ILicenseChecker _licenseChecker;

        /// <summary>
        /// Static, so one histogram view model is shared by every instance of this class; it is
        /// built by the first read of HistogramViewModel, and later instances reuse it with the
        /// first instance's dependencies.
        /// </summary>
        private static HistogramViewModel? _histogramViewModel;
        private InfoModel _infoModel;
        private bool _isHistogramVisible;
        private DelegateCommand? _showPresetPanelCommand;
        private DelegateCommand _showMaskingPanelCommand;
        private DelegateCommand _showInformationPanelCommand;
        private bool _isEnabled;
        private bool _isShowPresetPanel;
        private bool _isMaskingPanelVisible;

        /// <summary>
        /// The deferred handler attached by ExpandFilter, kept so Expand can detach the same
        /// delegate from TabLoaded.
        /// </summary>
        private Action _tabLoadedHandler;
        /// <summary>
        /// Set in ChangeTabAsync and left as is when the new tab is null; NavigateToPreviousTab and
        /// the default branch of OnNavigationStarted fall back to it.
        /// </summary>
        private ITabButton<IEditTabViewModel>? _currentButton;
        /// <summary>
        /// Mode of the last NavigationStarted event; until the first one arrives it holds the
        /// enum's default value.
        /// </summary>
        private NavigationToViewEnum _currentMode;
        private ChecklistViewModel _checklistViewModel;

        /// <summary>
        /// Cached on first read, so the RaiseCanExecuteChanged calls in OnEditingEnabledChanged and
        /// OnUserChanged reach the same instance the view bound to.
        /// </summary>
        public DelegateCommand ShowPresetPanelCommand => _showPresetPanelCommand ?? (_showPresetPanelCommand = _mediatorContainer.PanelsVisibilityCommands.ShowPresets.ToDelegateCommand());
        public DelegateCommand ShowMaskingPanelCommand => _showMaskingPanelCommand ?? (_showMaskingPanelCommand = _mediatorContainer.PanelsVisibilityCommands.ShowMasking.ToDelegateCommand());
        public DelegateCommand ShowInformationPanelCommand => _showInformationPanelCommand ?? (_showInformationPanelCommand = new DelegateCommand(OnNavigateToInformationTab));

        /// <summary>
        /// Explicit cast, so any current tab must implement ITabContent; with no tab the result is
        /// null.
        /// </summary>
        public override string? BackTitle => ((ITabContent)CurrentTab)?.BackTitle;
        public override bool IsBackButtonVisible => false;

        /// <summary>
        /// Raised only in OnNavigateTo; its sole subscriber is the deferred handler from
        /// ExpandFilter.
        /// </summary>
        private event Action TabLoaded;

        public bool IsEnabled
        {
            get => _isEnabled;
            set { SetProperty(ref _isEnabled, value); }
        }

        /// <summary>
        /// True with no tab, with a non-tools tab, or with a tools tab whose Type is Info or
        /// Undefined; any tools tab of another type disables the tab buttons. Being computed, it is
        /// refreshed explicitly in UpdateHistogramAndTabsAvailability, OnNavigateTo and
        /// OnUserChanged.
        /// </summary>
        public bool IsTabButtonsEnabled =>
            CurrentTab == null || !CurrentTab.IsToolsTab || ((ITabContent<ButtonType>)CurrentTab).Type == ButtonType.Info || ((ITabContent<ButtonType>)CurrentTab).Type == ButtonType.Undefined;

        public bool IsShowPresetPanel
        {
            get => _isShowPresetPanel;
            set { SetProperty(ref _isShowPresetPanel, value); }
        }

        public bool IsMaskingPanelVisible
        {
            get => _isMaskingPanelVisible;
            set { SetProperty(ref _isMaskingPanelVisible, value); }
        }

        /// <summary>
        /// Hidden in BeforeAfter mode; refreshed when the checklist completes and after every
        /// NavigationStarted event.
        /// </summary>
        public bool IsChecklistButtonVisible => ChecklistViewModel.IsChecklistButtonVisible && _currentMode != NavigationToViewEnum.BeforeAfter;

        public bool IsPluginOnlyVersion => _licenseChecker.IsPluginOnlyVersion;

        public bool IsChineseVersion => _applicationInfo.IsChineseVersion;

        public bool IsFiltersChanged => false;

        /// <summary>
        /// Unlike the cached panel commands, these three wrap the mediator command again on every
        /// read.
        /// </summary>
        public DelegateCommand UndoCommand => _damMediatorContainer.DamHistoryCommands.Undo.ToDelegateCommand();

        public DelegateCommand RedoCommand => _damMediatorContainer.DamHistoryCommands.Redo.ToDelegateCommand();

        public DelegateCommand ResetAdjustmentCommand => _damMediatorContainer.GalleryCommands.ResetAdjustmentSingleImage.ToDelegateCommand();

        #region HelpCommands
        /// <summary>
        /// Each read of these properties builds a new DelegateCommand, so a binding keeps whichever
        /// instance it read.
        /// </summary>
        public DelegateCommand UpdateCommand => new DelegateCommand(ShowUpdate);
        public DelegateCommand ShowChangelogCommand => new DelegateCommand(ShowChangelog);
        public DelegateCommand ShowContactSupportCommand => new DelegateCommand(ShowContactSupport);
        public DelegateCommand ShowSubmitFeedbackCommand => new DelegateCommand(ShowSubmitFeedback);
        public DelegateCommand ShowUserGuideCommand => new DelegateCommand(ShowUserGuide);
        public DelegateCommand ShowEvderiaBlogCommand => new DelegateCommand(ShowEvderiaBlog);
        public DelegateCommand ShowShortcutsCommand => new DelegateCommand(ShowShortcuts);
        public DelegateCommand ShowOnboardingCommand => new DelegateCommand(Onboarding);
        public DelegateCommand ShowTermsOfUseCommand => new DelegateCommand(ShowTermsOfUse);
        /// <summary>
        /// Can run only while the helper executable exists at _systemInfoExePath.
        /// </summary>
        public DelegateCommand ShowSystemInfoCommand => new DelegateCommand(ShowSystemInfo, ShowSystemInfoCanExecute);
        public DelegateCommand AboutCommand => new DelegateCommand(ShowAbout); 
        #endregion

        /// <summary>
        /// True only when the current tab is Adjustments and the shared histogram view model
        /// reports itself visible.
        /// </summary>
        public bool IsHistogramVisible
        {
            get => _isHistogramVisible;
            private set { SetProperty(ref _isHistogramVisible, value); }
        }

        public HistogramViewModel HistogramViewModel => _histogramViewModel ?? (_histogramViewModel = new HistogramViewModel(_histogramManager, _composerStorage, _rightPanelNavigationModel, _collapser, _commonSettings, _licenseChecker));
        public ChecklistViewModel ChecklistViewModel 
        { 
            get => _checklistViewModel;
            set { SetProperty(ref _checklistViewModel, value); }
        }

        public L5DevelopViewModel(
            IDispatcher uiDispatcher,
            INavigationModel navigationModel,
            INavigationManager navigationManager,
            IEventAggregator eventAggregator,
            IRightPanelNavigationModel rightPanelNavigationModel, 
            IEditPanelLayoutDeserializer deserializer,
            IImageComposerStorage composerStorage,
            IFiltersTabsFactory tabsFactory,
            IHistogramManager histogramManager,
            IOnlineUrls onlineUrls,
            IInstrumentCollapser collapser,
            IInstrumentExpander instrumentExpander,
            ICommonSettings commonSettings,
            IPluginHelper pluginHelper,
            IPathsProvider pathProvider,
            IFileSystem fileSystem,
            IUpdateDialog updateDialog,
            IApplicationInfo applicationInfo,
            ILicenseChecker licenseChecker,
            ISpecialWebHelper specialWebHelper,
            DAMLoader damLoader,
            ChecklistViewModel checklistViewModel)
            : base(uiDispatcher, eventAggregator, rightPanelNavigationModel, navigationManager, deserializer, null, composerStorage, tabsFactory, commonSettings, pluginHelper,damLoader)
        {
            // For example, a folder path ending in a separator plus SystemInfoExeName yields the
            // helper's full path, which ShowSystemInfoCanExecute checks and ShowSystemInfo starts.
            _systemInfoExePath = pathProvider.GetExecutingFolderPath() + SystemInfoExeName;
            _dispatcher = uiDispatcher;
            _navigationManager = navigationManager;
            _eventAggregator = eventAggregator;
            _collapser = collapser;
            _instrumentExpander = instrumentExpander;
            _commonSettings = commonSettings;
            _pathProvider = pathProvider;
            _fileSystem = fileSystem;
            _updateDialog = updateDialog;
            _applicationInfo = applicationInfo;
            _specialWebHelper = specialWebHelper;
            _licenseChecker = licenseChecker;

            // These aggregator subscriptions are made once here and do not depend on OnNavigateTo
            // or OnNavigateFrom, so the handlers also react while another module is shown.
            _eventAggregator.GetEvent<LayerAdded>().Subscribe(OnNewLayerCreated);
            _eventAggregator.GetEvent<EditingEnabledChanged>().Subscribe(OnEditingEnabledChanged);
            _eventAggregator.GetEvent<PresetsVisibilityChanged>().Subscribe(OnPresetsVisibilityChanged);
            _eventAggregator.GetEvent<MaskingVisibilityChanged>().Subscribe(OnMaskingVisibilityChanged);
            _eventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Subscribe(OnHistogramVisibilityChanged);

            _imageComposerStorage = composerStorage;

            _rightPanelNavigationModel = rightPanelNavigationModel;
            ChecklistViewModel = checklistViewModel;
            // The button's visibility depends on the checklist's own flag, so completion must
            // re-raise the computed property.
            ChecklistViewModel.ChecklistCompleted += () =>
            {
                    RaisePropertyChanged(nameof(IsChecklistButtonVisible));
            };

            // Requests from other parts of the right panel arrive through these events and are
            // turned into tab switches or tool expansion below.
            _rightPanelNavigationModel.RefineMaskNavigationRequested += OnRefineMaskNavigationRequested;
            _rightPanelNavigationModel.TabNavigationRequested += OnTabNavigationRequested;
            _rightPanelNavigationModel.OpenTabRequested += OnTabOpenRequested;
            _rightPanelNavigationModel.CropNavigationRequested += OnCropNavigationRequested;
            _rightPanelNavigationModel.ToolsTabExitRequested += OnToolsTabExitRequested;
            _rightPanelNavigationModel.CropTabExitRequested += OnCropTabExitRequested;
            navigationModel.NavigationStarted += OnNavigationStarted;
            // OnUserChanged wraps its property notifications in _dispatcher.Invoke, so this event
            // may be handled off the UI thread.
            licenseChecker.UserChanged += OnUserChanged;

            // Both mediator containers come from the process-wide CommandMediatorContainer, not
            // from the injected dependencies.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            _histogramManager = histogramManager;
            _onlineUrls = onlineUrls;

            // The info model's current-image notifications are forwarded to the Info tab by
            // OnCurrentImageChanged.
            _infoModel = new InfoModel(eventAggregator);
            _infoModel.CurrentImageChanged += OnCurrentImageChanged;
        }

        /// <summary>
        /// With the panel hidden, the expansion is deferred: the handler waits on TabLoaded, the
        /// module navigation is started without awaiting it, and OnNavigateTo later raises
        /// TabLoaded. With the panel visible, Expand runs at once.
        /// </summary>
        public void ExpandFilter(FilterType filterType)
        {
            if (!_rightPanelNavigationModel.IsRightPanelVisible())
            {
                _tabLoadedHandler = OnTabLoaded(filterType);
                TabLoaded += _tabLoadedHandler;
                _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Develop);
                return;
            }

            Expand(filterType);
        }

        /// <summary>
        /// When masking becomes unavailable, brush mode is exited unless the AirBrush module is
        /// current, and the masking panel command is run while that panel is shown outside
        /// BeforeAfter. Availability is published in both cases.
        /// </summary>
        protected override void UpdateMaskingAvailability(bool isMaskingAvailable)
        {
            if (!isMaskingAvailable)
            {
                if (!_navigationManager.IsCurrentModule(NavigationToViewEnum.AirBrush))
                {
                    _navigationManager.ExitBrushModeAsync();
                }

                if (IsMaskingPanelVisible && !_navigationManager.IsCurrentModule(NavigationToViewEnum.BeforeAfter))
                {
                    ShowMaskingPanelCommand?.Execute();
                }
            }

            _eventAggregator.GetEvent<MaskingAvailabilityChangedEvent>().Publish(isMaskingAvailable);
        }

        /// <summary>
        /// With no current tab the histogram flag keeps its previous value; only the tab-button
        /// state is refreshed.
        /// </summary>
        protected override void UpdateHistogramAndTabsAvailability()
        {
            if (CurrentTab != null)
            {
                IsHistogramVisible = CurrentTab.Type == ButtonType.Adjustments && HistogramViewModel.IsHistogramVisible;
            }

            RaisePropertyChanged(nameof(IsTabButtonsEnabled));
        }

        /// <summary>
        /// A plugin-only license always starts on Effects. Otherwise the stored number is used when
        /// it matches a ButtonType member; a number matching no member falls back to
        /// _defaultButtonType.
        /// </summary>
        private ButtonType GetLastRightPanelTab()
        {
            if (!IsPluginOnlyVersion)
            {
                if (!Enum.IsDefined(typeof(ButtonType), _commonSettings.LastRightPanel))
                {
                    return _defaultButtonType;
                }

                return (ButtonType)_commonSettings.LastRightPanel;
            }

            return ButtonType.Effects;
        }

        private void OnRefineMaskNavigationRequested()
        {
            CurrentTab?.StartRefineMaskMode();
        }

        private void OnTabNavigationRequested(ButtonType buttonType)
        {
            NavigateToTab(buttonType);
        }

        /// <summary>
        /// NavigateToTab flips the button's checked state, so calling it for the tab that is
        /// already open and visible would close it; the guard switches only for another type or a
        /// hidden panel.
        /// </summary>
        private void OnTabOpenRequested(ButtonType buttonType)
        {
            if (CurrentTab == null || CurrentTab.Type != buttonType || !CurrentTab.IsPanelVisible)
            {
                NavigateToTab(buttonType);
            }
        }

        /// <summary>
        /// Three cases: crop not open or its panel hidden opens the tab and expands the crop tool;
        /// crop visible but not in crop mode only expands the tool; crop visible while already in
        /// crop mode flips the crop button like any NavigateToTab call. Neither expansion is
        /// awaited.
        /// </summary>
        private void OnCropNavigationRequested()
        {
            if (CurrentTab is not { Type: ButtonType.Crop } || CurrentTab is { Type: ButtonType.Crop, IsPanelVisible: false })
            {
                NavigateToTab(ButtonType.Crop);
                _instrumentExpander.TryExpandAsync(FilterType.Crop);
            }
            else if (CurrentTab is { Type: ButtonType.Crop } && (CurrentTab?.IsPanelVisible ?? false) && NavigationManager.Instance.IsNotCropMode())
            {
                _instrumentExpander.TryExpandAsync(FilterType.Crop);
            }
            else
            {
                NavigateToTab(ButtonType.Crop);
            }
        }

        /// <summary>
        /// A type with no button does nothing. Otherwise the checked state is inverted first, so a
        /// checked button becomes unchecked, and the tab change runs without being awaited.
        /// </summary>
        private void NavigateToTab(ButtonType type)
        {
            var button = GetButton(type);

            if (button != null)
            {
                button.IsChecked = !button.IsChecked;
                ChangeTabCommandAsync(button).FreeContext();
            }
        }

        /// <summary>
        /// Analytics are sent after the change completes, so SendAnalytics sees the new tab's panel
        /// visibility.
        /// </summary>
        private async Task ChangeTabCommandAsync(ITabButton<IEditTabViewModel>? button)
        {
            await ChangeTabCommandExecuteAsync(button);

            SendAnalytics(button?.GetTab());
        }

        /// <summary>
        /// The closure captures filterType so the deferred call expands the filter requested at the
        /// time of ExpandFilter.
        /// </summary>
        private Action OnTabLoaded(FilterType filterType)
        {
            return () => {

                Expand(filterType);
            };
        }

        /// <summary>
        /// Removes the deferred handler so it runs only once per ExpandFilter call, and opens the
        /// filter's panel.
        /// </summary>
        private void Expand(FilterType filterType)
        {
            // Removing a delegate that is not attached has no effect, so this also works on the
            // direct path from ExpandFilter where nothing was deferred.
            TabLoaded -= _tabLoadedHandler;
            _instrumentExpander.TryExpandOrScrollAsync(filterType).DontAwait();
        }

        public void HookUserChange(FilterType filterType, IUserAction userAction)
        {
            // Has no effect when no filter model is found for the type.
            GetFilterModel(filterType)?.SetUserAction(userAction);
        }

        public void UnHookUserChange(FilterType filterType, IUserAction userAction)
        {
            // Clears the filter model's action by setting it to null, whichever action was passed.
            GetFilterModel(filterType)?.SetUserAction(null);
        }

        /// <summary>
        /// The model of the filter panel of the type, as the tools' expander finds it; null when
        /// the panels show none.
        /// </summary>
        private static FilterModel GetFilterModel(FilterType filterType)
        {
            // The container is asked for the instruments storage on every call; the as-cast yields
            // null for instruments that are not BaseFilterViewModel, and ?. then returns null.
            return (IOContainer.Instance.Resolve<TalleLin.Core.Filters.Factories.IInstrumentsStorage>().Get(filterType) as BaseFilterViewModel)?.GetModel();
        }

        private async Task OnNavigationStarted(NavigationToViewEnum mode)
        {
            // Animation is decided from the previous mode, before _currentMode is overwritten, and
            // is off when leaving AppStart or BrushEdit.
            IsPanelAnimationVisible = _currentMode != NavigationToViewEnum.AppStart && _currentMode != NavigationToViewEnum.BrushEdit;

            switch (mode)
            {
                case NavigationToViewEnum.AppStart:
                case NavigationToViewEnum.BeforeAfter:
                    // For example, going from BrushEdit to BeforeAfter turns the animation off,
                    // hides the open panel unless it is Info, and yields once before the new mode
                    // is stored.
                    await HideCurrentPanelExceptInfo(_currentMode, mode).FreeContext();

                    if (_currentMode == NavigationToViewEnum.BrushEdit)
                    {
                        await Task.Yield();
                    }

                    break;
                // Navigation to these modes leaves the open tab as it is.
                case NavigationToViewEnum.Undefined:
                case NavigationToViewEnum.DAM:
                case NavigationToViewEnum.Editor:
                case NavigationToViewEnum.Preset:
                case NavigationToViewEnum.Luts:
                case NavigationToViewEnum.CrossProjectionLuts:
                case NavigationToViewEnum.CubeFileLut:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.PanelsTransition:
                case NavigationToViewEnum.AirBrush:
                case NavigationToViewEnum.Erase:
                case NavigationToViewEnum.People:
                case NavigationToViewEnum.LinearGradient:
                    break;
                default:
                    // Any other mode is passed on to the tab of the last chosen button, if it has
                    // one.
                    var tab = _currentButton?.GetTab();

                    if (tab != null)
                    {
                        await tab.OnNavigateToModuleAsync(mode).FreeContext();
                    }
                    break;
            }

            // Stored last, so every branch above compared against the mode being left.
            _currentMode = mode;

            RaisePropertyChanged(nameof(IsChecklistButtonVisible));
        }

        public override void OnNavigateTo()
        {
            // Editing is enabled only when an image composer is loaded.
            IsEnabled = _imageComposerStorage.CurrentImageComposer != null;

            SubscribeEvents();
            base.OnNavigateTo();

            _eventAggregator.GetEvent<Common.Infrastructure.Events.TopToolbarEnabledEvents.ZoomEnabled>().Publish(true);

            // Raised after base.OnNavigateTo, so a filter expansion deferred by ExpandFilter runs
            // once the base navigation work has finished.
            TabLoaded?.Invoke();

            RaisePropertyChanged(nameof(IsTabButtonsEnabled));
        }

        public override void OnNavigateFrom()
        {
            // The reverse of OnNavigateTo's order: the base runs first, then the events are
            // unsubscribed.
            base.OnNavigateFrom();
            UnSubscribeEvents();
        }

        protected override bool NeedClearBackEntries(IEditTabViewModel oldTab, IEditTabViewModel newTab)
        {
            // Back entries are cleared only when the tab type changes; two null tabs compare equal
            // and keep them.
            return oldTab?.Type != newTab?.Type;
        }

        protected override async Task ChangeTabAsync(IEditTabViewModel oldTab, IEditTabViewModel newTab)
        {
            await base.ChangeTabAsync(oldTab, newTab);
            // A null new tab keeps the previous button, so NavigateToPreviousTab still has
            // something to reopen.
            _currentButton = newTab != null ? GetButton(newTab.Type) : _currentButton;

            SaveTab(newTab);
        }

        protected override void NavigateToPreviousTab(ButtonType buttonType)
        {
            // Undefined means no earlier tab is known, so the last chosen button is reopened
            // instead.
            if (buttonType != ButtonType.Undefined)
            {
                ChangeTabCommandExecuteAsync(GetButton(buttonType)).FreeContext();
            }
            else
            {
                ChangeTabCommandExecuteAsync(_currentButton).FreeContext();
            }
        }

        private void OnNewLayerCreated()
        {
            // A new layer makes the visible tab re-run its OnNavigateTo so its content reflects
            // the layer.
            if (CurrentTab != null && CurrentTab.IsPanelVisible)
            {
                ((ITabContent)CurrentTab)?.OnNavigateTo();
            }
        }

        private void OnPresetsVisibilityChanged(bool isVisible)
        {
            // Opening presets while in crop mode first collapses the crop tool.
            if (isVisible)
            {
                TryApplyAndCollapseCrop();
            }

            IsShowPresetPanel = isVisible;
        }

        private void OnMaskingVisibilityChanged(bool isVisible)
        {
            // Same rule as presets: showing masking collapses crop first when crop mode is active.
            if (isVisible)
            {
                TryApplyAndCollapseCrop();
            }

            IsMaskingPanelVisible = isVisible;
        }

        private void OnEditingEnabledChanged(bool isEnabled)
        {
            // While AppStart is the current module the IsEnabled flag is left unchanged, though
            // the commands below are still refreshed.
            if (!_navigationManager.IsCurrentModule(NavigationToViewEnum.AppStart))
            {
                IsEnabled = isEnabled;
            }

            if (isEnabled)
            {
                ShowPresetPanelCommand?.RaiseCanExecuteChanged();
                ShowMaskingPanelCommand?.RaiseCanExecuteChanged();
            }
        }

        private void OnHistogramVisibilityChanged(bool isVisible)
        {
            // The shared histogram view model keeps the flag; this panel shows it only on the
            // Adjustments tab.
            HistogramViewModel.IsHistogramVisible = isVisible;

            IsHistogramVisible = HistogramViewModel.IsHistogramVisible && CurrentTab?.Type == ButtonType.Adjustments;
        }

        private void OnNavigateToInformationTab()
        {
            ChangeTabCommandAsync(InfoTabButton).FreeContext();
        }

        private static void SendAnalytics(IEditTabViewModel currentTab)
        {
            // Only entering a visible Info tab is reported; other tabs send nothing.
            if (currentTab?.Type == ButtonType.Info && currentTab?.IsPanelVisible == true)
            {
                Analytics.Send(AnalyticsEventsEnum.Entered_Info_submenu, null);
            }
        }

        private void OnCurrentImageChanged(FenteNo.DAM.Core.Models.IDAMImageModel obj)
        {
            // Forwarded only when the Info tab's view model already exists as an InfoTabViewModel.
            if (InfoTabButton.GetTab() is InfoTabViewModel infoTab)
            {
                infoTab.OnCurrentImageChanged(obj);
            }
        }

        private void ShowUpdate()
        {
            _updateDialog.Show(false);
            Analytics.Send(AnalyticsEventsEnum.Help_Submenu_item_clicked, "Check for Updates");
        }

        private void ShowChangelog()
        {
            UrlManager.OpenUrl(_onlineUrls.MenuHelpReleaseNotes);
            Analytics.Send(AnalyticsEventsEnum.Help_Submenu_item_clicked, "Changelog");
        }

        private void ShowContactSupport()
        {
            UrlManager.OpenUrl(_onlineUrls.MenuHelpContactSupport);
            Analytics.Send(AnalyticsEventsEnum.Help_Submenu_item_clicked, "Contact Support");
        }

        private void ShowSubmitFeedback()
        {
            _eventAggregator.GetEvent<ShowWebScreen>().Publish(WebScreenType.Feedback);
            Analytics.Send(AnalyticsEventsEnum.Help_Submenu_item_clicked, "Submit Feedback");
        }

        private void ShowUserGuide()
        {
            UrlManager.OpenUrl(_onlineUrls.MenuHelpUserGuide);
            Analytics.Send(AnalyticsEventsEnum.Help_Submenu_item_clicked, "User Guide");
        }

        private void ShowEvderiaBlog()
        {
            UrlManager.OpenUrl(_onlineUrls.MenuHelpEvderiaBlog);
            Analytics.Send(AnalyticsEventsEnum.Help_Submenu_item_clicked, "Evderia Blog");
        }

        private void ShowShortcuts()
        {
            _eventAggregator.GetEvent<ShowWebScreen>().Publish(WebScreenType.Shortcuts);
            Analytics.Send(AnalyticsEventsEnum.Help_Submenu_item_clicked, "Shortcuts");
        }

        private void Onboarding()
        {
            _eventAggregator.GetEvent<ShowOnboarding>().Publish();
            Analytics.Send(AnalyticsEventsEnum.Help_Submenu_item_clicked, "Onboarding");
        }

        private void ShowTermsOfUse()
        {
            UrlManager.OpenUrl(_onlineUrls.MenuHelpTermsOfUse);
            Analytics.Send(AnalyticsEventsEnum.Help_Submenu_item_clicked, "Terms of Use");
        }

        /// <summary>
        /// The file is checked each time CanExecute is queried; a change in the file's presence is
        /// seen only on the next query.
        /// </summary>
        private bool ShowSystemInfoCanExecute()
        {
            return _fileSystem.File.Exists(_systemInfoExePath);
        }

        private void ShowSystemInfo()
        {
            ProcessHelper.Start(_systemInfoExePath, true);
            Analytics.Send(AnalyticsEventsEnum.Help_Submenu_item_clicked, "System Info");
        }

        private void ShowAbout()
        {
            new AboutSWPhotoEditorWindow(_applicationInfo, _specialWebHelper, _pathProvider).ShowDialog();
            Analytics.Send(AnalyticsEventsEnum.Help_Submenu_item_clicked, "About Aperty");
        }

        private void TryApplyAndCollapseCrop()
        {
            // Acts only in crop mode, where it collapses the current instrument; otherwise nothing
            // happens.
            if (!_navigationManager.IsNotCropMode())
            {
                _collapser.FastCollapseCurrent();
            }
        }

        private void OnUserChanged(string user)
        {
            _dispatcher.Invoke(() =>
            {
                RaisePropertyChanged(nameof(IsPluginOnlyVersion));
            });

            // For example, a user switch to a plugin-only license gives Effects; if Effects is
            // already open, no navigation happens, otherwise NavigateToTab switches tabs outside
            // the dispatcher call.
            var lastTab = GetLastRightPanelTab();

            if (lastTab != CurrentTab?.Type)
            {
                NavigateToTab(lastTab);
            }

            // The tab buttons and both panel commands depend on the license, so they are refreshed
            // on the UI thread after the tab switch has been started.
            _dispatcher.Invoke(() =>
            {
                RaisePropertyChanged(nameof(IsTabButtonsEnabled));
                ShowPresetPanelCommand?.RaiseCanExecuteChanged();
                ShowMaskingPanelCommand?.RaiseCanExecuteChanged();
            });
        }
    }
}
