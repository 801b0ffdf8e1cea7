/*
 * Base view model for a tabbed right-hand develop panel. It builds its tab buttons from a
 * deserialized layout, tracks the current button and whether the panel is shown, and saves the
 * last visible tab type to settings. Clicking the current button toggles the panel, and clicking
 * another one switches tabs through the base class. Module navigation hides the open panel (except
 * Info), and the StartNavigateToSIV handler reopens it; several remembered ButtonType fields let
 * tool and crop modes return to an earlier tab. Derived classes supply the masking, histogram and
 * previous-tab navigation steps, and Init must run after construction to create filter views and
 * select the first button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.Settings;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Tabs;
using FenteNo.Filters.Tabs.Buttons;
using FenteNo.Filters.Tabs.Content.Interfaces;
using Common.Infrastructure.ImageProcessing;
using Common.Core.DataModels.Layers;
using Prism.Events;
using FenteNo.DAM.Core.Documents;

namespace FenteNo.RightPanel.ViewModels
{
    public abstract class DevelopViewModelBase : TabbedFrameViewModel<IEditTabViewModel>
    {
        /// <summary>
        /// Fallback tab type, used when the saved tab is unknown, when a crop exit has no usable
        /// tab to return to, and for DefaultButton.
        /// </summary>
        protected readonly ButtonType _defaultButtonType = ButtonType.Default;

        private readonly INavigationManager _navigationManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICommonSettings _commonSettings;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        /// <summary>
        /// Built once in the constructor in layout order; its first entry is the current button
        /// until Init picks one.
        /// </summary>
        private readonly List<ITabButton<IEditTabViewModel>> _tabButtons;
        private readonly FilesCommandManager _filesCommands;
        private readonly DAMLoader _damLoader;
        private readonly IDispatcher _uiDispatcher;

        private bool _isPanelVisible = true;
        /// <summary>
        /// When false, SetIsPanelVisible still changes IsPanelVisible but publishes no
        /// DevelopPanelVisibilityChanged event.
        /// </summary>
        private bool _isPanelAnimationVisible = true;
        /// <summary>
        /// Set by HideCurrentPanelExceptInfo to the tab it hid; OnStartNavigateToSIV reopens that
        /// panel only if the same tab is still current.
        /// </summary>
        private ButtonType _lastPanelBeforeHide;
        /// <summary>
        /// The tab type last written to settings (or read from them in Init); used as the return
        /// target when leaving tool mode on module changes.
        /// </summary>
        private ButtonType _lastTabType;
        /// <summary>
        /// Return target for OnToolsTabExitRequested; it can become Tools without being written to
        /// settings.
        /// </summary>
        private ButtonType _previousTabType;
        /// <summary>
        /// Type of the tab that was left on the most recent tab change, even if the change was to
        /// no tab; used by OnCropTabExitRequested.
        /// </summary>
        private ButtonType _oldTabType;
        private ITabButton<IEditTabViewModel> _currentTabButton;

        protected abstract void UpdateMaskingAvailability(bool isMaskingAvailable);

        protected abstract void UpdateHistogramAndTabsAvailability();

        /// <summary>
        /// Null when the layout has no button of the default type.
        /// </summary>
        public ITabButton<IEditTabViewModel> DefaultButton => GetButton(_defaultButtonType);

        public bool IsPluginMode { get; private set; }

        public bool IsLightroomPlugin { get; private set; }

        public bool IsPanelVisible
        {
            get => _isPanelVisible;
            set => SetProperty(ref _isPanelVisible, value);
        }

        public bool IsPanelAnimationVisible
        {
            get => _isPanelAnimationVisible;
            set => SetProperty(ref _isPanelAnimationVisible, value);
        }

        protected DevelopViewModelBase(IDispatcher uiDispatcher,
            IEventAggregator eventAggregator, IRightPanelNavigationModel rightPanelNavigationModel,
            INavigationManager navigationManager, IEditPanelLayoutDeserializer deserializer,
            ITabNavigator<IEditTabViewModel> tabNavigator, IImageComposerStorage composerStorage,
            IFiltersTabsFactory tabsFactory, ICommonSettings commonSettings, IPluginHelper pluginHelper,
            DAMLoader damLoader) : base(uiDispatcher, tabNavigator, composerStorage)
        {
            _eventAggregator = eventAggregator;
            _commonSettings = commonSettings;
            _navigationManager = navigationManager;
            _uiDispatcher = uiDispatcher;
            _damLoader = damLoader;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            // ToList makes Create run once per layout entry, so every later lookup sees the same
            // button instances.
            _tabButtons = deserializer.GetButtonsInfo().Select(x => x.Create(tabsFactory)).ToList();
            _currentTabButton = _tabButtons.FirstOrDefault();

            var commandMediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _filesCommands = commandMediatorContainer.FilesCommands;

            IsPluginMode = pluginHelper.IsPluginMode;
            IsLightroomPlugin = pluginHelper.IsLightroomPlugin;

            // Null when no button's tab is Info; the null-conditional tolerates buttons whose
            // GetTab returns null here.
            InfoTabButton = _tabButtons.FirstOrDefault(tabButton => tabButton.GetTab()?.Type == ButtonType.Info);

            rightPanelNavigationModel.StartNavigateToSIV += OnStartNavigateToSIV;
        }

        protected override List<ITabButton<IEditTabViewModel>> GetTabButtons() => _tabButtons;

        /// <summary>
        /// The old tab's type is recorded whenever there is an old tab, but it is told about the
        /// departure only when a new tab exists. That notification is awaited before the base class
        /// performs the switch.
        /// </summary>
        protected override async Task ChangeTabAsync(IEditTabViewModel oldTab, IEditTabViewModel newTab)
        {
            if (oldTab != null)
            {
                _oldTabType = oldTab.Type;
            }

            if (oldTab != null && newTab != null)
            {
                await oldTab.StartNavigateFromAsync(newTab.Type);
            }

            await base.ChangeTabAsync(oldTab, newTab);
        }

        public override void OnNavigateTo()
        {
            base.OnNavigateTo();

            // Outside AdjustView, the same restore logic as the StartNavigateToSIV event runs on
            // every navigation here.
            if (!_navigationManager.IsCurrentModule(NavigationToViewEnum.AdjustView))
            {
                OnStartNavigateToSIV();
            }
        }

        public virtual void Init()
        {
            // Filter views are created for every tab before a button is selected, so the chosen
            // tab already has its view. GetTab is not null-checked here.
            _tabButtons.ForEach(tab => tab.GetTab().CreateFiltersView());
            _previousTabType = GetLastRightPanelTab();
            _lastTabType = _previousTabType;
            // Both the previous and last types start from the saved value, so exiting tool mode
            // before any SaveTab returns to the saved tab.
            InitCurrentButton(_lastTabType);
            InitTabs();
        }

        private void InitCurrentButton(ButtonType buttonType)
        {
            // A saved type missing from the layout falls back to the default button; if that is
            // missing too, nothing is selected and the first button stays current.
            var button = GetButton(buttonType) ?? DefaultButton;
            if (button == null)
            {
                return;
            }

            CheckButton(button);
            _currentTabButton = button;

            // The enum's zero value is what SaveTab stores when the panel was hidden, so the app
            // starts with the selected button unchecked and the panel closed.
            if (buttonType == default)
            {
                SetIsPanelVisible(false);
                _currentTabButton.IsChecked = false;
            }
        }

        protected override void SetFirstTab()
        {
            // just for inheritance
        }

        protected override async Task ChangeTabCommandExecuteAsync(ITabButton<IEditTabViewModel> button)
        {
            // In AdjustView, choosing any tab except Info first opens the current image.
            await CheckNavigationModeAsync(button);

            // Clicking the already current button is a toggle: open/close notifications follow the
            // checked state of all buttons, and the tab's own visibility is then saved.
            if (_currentTabButton == button)
            {
                ChangePanelVisibility();

                var editTabViewModel = button?.GetTab();
                // Masking counts as available when the tab supports it or when its panel is now
                // hidden.
                bool isMaskingAvailable = editTabViewModel != null &&
                    (editTabViewModel.MaskingAvailable || !editTabViewModel.IsPanelVisible);
                SetIsPanelVisible(editTabViewModel != null && editTabViewModel.IsPanelVisible);
                SaveTab(editTabViewModel);
                UpdateMaskingAvailability(isMaskingAvailable);
            }
            else
            {
                SetIsPanelVisible(button != null);
                // GetTab is not null-checked here, unlike the other branch.
                UpdateMaskingAvailability(button?.GetTab().MaskingAvailable ?? false);

                await base.ChangeTabCommandExecuteAsync(button);
            }

            UpdateHistogramAndTabsAvailability();
            _currentTabButton = button;

            // With no current button, the zero value of ButtonType is reported.
            var tabType = _currentTabButton != null ? _currentTabButton.GetTab().Type : default;
            _rightPanelNavigationModel.NotifyDevelopTabChanged(tabType);
        }

        protected void SaveTab(IEditTabViewModel newTab)
        {
            // Tool tabs are never saved, except Info, which is saved even when flagged as a tool
            // tab.
            if (newTab == null || (newTab.IsToolsTab && newTab.Type != ButtonType.Info))
            {
                return;
            }

            if (IsPanelVisible && newTab.Type == ButtonType.Tools)
            {
                _previousTabType = ButtonType.Tools;
                return;
            }

            // Example: hiding the Info panel stores the zero value, so the next Init starts with
            // the panel closed; showing it stores Info.
            _previousTabType = IsPanelVisible ? newTab.Type : default;
            _lastTabType = _previousTabType;
            _commonSettings.LastRightPanel = (Int32)_lastTabType;
        }

        protected ITabButton<IEditTabViewModel> GetButton(ButtonType filterGroupType) =>
            TabButtons.FirstOrDefault(x => x.GetTab().Type == filterGroupType);

        protected async Task HideCurrentPanelExceptInfo(NavigationToViewEnum previousModule,
            NavigationToViewEnum newModule)
        {
            // Leaving AdjustView or Loader only turns masking off; nothing is hidden.
            if (previousModule == NavigationToViewEnum.AdjustView ||
                previousModule == NavigationToViewEnum.Loader)
            {
                UpdateMaskingAvailability(false);
                return;
            }

            var currentTab = _currentTabButton?.GetTab();
            if (currentTab == null || currentTab.Type == ButtonType.Info ||
                !IsPanelVisible || !_currentTabButton.IsChecked)
            {
                UpdateMaskingAvailability(false);
                return;
            }

            // Before going to Loader from Tools, the panel first returns to the last saved tab on
            // the UI thread, and the current tab is read again afterwards.
            if (currentTab.Type == ButtonType.Tools && newModule == NavigationToViewEnum.Loader)
            {
                await _uiDispatcher.InvokeAsync(() => NavigateToPreviousTab(_lastTabType));
                currentTab = _currentTabButton?.GetTab();
            }

            // Visibility is changed on the UI thread because the publish and property change feed
            // the view.
            await _uiDispatcher.InvokeAsync(() => SetIsPanelVisible(false)).FreeContext();

            if (_currentTabButton != null && currentTab != null)
            {
                _currentTabButton.IsChecked = false;
                _lastPanelBeforeHide = currentTab.Type;
            }

            UpdateMaskingAvailability(false);
        }

        /// <summary>
        /// No-op by default; derived classes perform the actual tab switch.
        /// </summary>
        protected virtual void NavigateToPreviousTab(ButtonType buttonType)
        {
        }

        private void OnStartNavigateToSIV()
        {
            // While in Loader or LoadingMediaFiles, visibility changes made below publish no
            // event.
            IsPanelAnimationVisible = !_navigationManager.IsCurrentModule(NavigationToViewEnum.Loader) &&
                !_navigationManager.IsCurrentModule(NavigationToViewEnum.LoadingMediaFiles);

            var currentTab = _currentTabButton?.GetTab();
            if (currentTab != null && currentTab.Type == _lastPanelBeforeHide)
            {
                // A hidden tool tab is not reopened directly; the panel instead returns to the
                // last saved tab.
                if (!currentTab.IsToolsTab)
                {
                    SetIsPanelVisible(true);
                    _currentTabButton.IsChecked = true;
                }
                else
                {
                    NavigateToPreviousTab(_lastTabType);
                }
            }

            UpdateHistogramAndTabsAvailability();
            UpdateMaskingAvailability(_currentTabButton?.GetTab()?.MaskingAvailable ?? false);
        }

        protected void OnToolsTabExitRequested()
        {
            if (CurrentTab?.IsToolsTab ?? false)
            {
                // ExitToolMode then runs on whichever tab is current after this navigation.
                NavigateToPreviousTab(_previousTabType);
            }

            CurrentTab?.ExitToolMode();
        }

        protected void OnCropTabExitRequested()
        {
            // Returning to Tools, Crop or Shapes is avoided: for example, if Shapes was left, the
            // default tab is chosen, while if Info was left, Info is chosen.
            var nextTabType = IsToolOrCropTab(_oldTabType) ? _defaultButtonType : _oldTabType;
            NavigateToPreviousTab(nextTabType);
        }

        private static Boolean IsToolOrCropTab(ButtonType tabType) => tabType == ButtonType.Tools ||
                                                                tabType == ButtonType.Crop ||
                                                                tabType == ButtonType.Shapes;

        private void InitTabs()
        {
            UpdateTabs(DefaultLayerInfo.JpgLayerInfo);
        }

        private ButtonType GetLastRightPanelTab()
        {
            // The setting is a raw integer; any value outside the enum, such as 999, yields the
            // default tab type.
            return !Enum.IsDefined(typeof(ButtonType), _commonSettings.LastRightPanel) ?
                _defaultButtonType :
                (ButtonType)_commonSettings.LastRightPanel;
        }

        private void ChangePanelVisibility()
        {
            // If the toggle left no button checked, the current tab is told its panel closed;
            // otherwise that it opened.
            if (_tabButtons.All(button => !button.IsChecked))
            {
                _currentTabButton?.GetTab().PanelClosed();
            }
            else
            {
                _currentTabButton?.GetTab().PanelOpened();
            }
        }

        private async Task CheckNavigationModeAsync(ITabButton<IEditTabViewModel> button)
        {
            if (_navigationManager.IsCurrentModule(NavigationToViewEnum.AdjustView) && !IsInfoTab(button))
            {
                await _damLoader.OpenCurrentImageAsync().FreeContext();
            }
        }

        private void SetIsPanelVisible(Boolean isPanelVisible)
        {
            // The event fires only on an actual change, so repeated calls with the same value
            // publish nothing.
            if (IsPanelVisible != isPanelVisible && IsPanelAnimationVisible)
            {
                _eventAggregator.GetEvent<DevelopPanelVisibilityChanged>().Publish(isPanelVisible);
            }

            IsPanelVisible = isPanelVisible;
        }

        private Boolean IsInfoTab(ITabButton<IEditTabViewModel> button)
        {
            var tab = button?.GetTab();
            return tab != null && tab.Type == ButtonType.Info;
        }
    }
}
