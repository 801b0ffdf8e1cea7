/*
 * Presents preset collections as tabs and keeps them in step with the image composer held in the
 * composer storage. The constructor builds the tab buttons, picks a default tab and selects it,
 * then subscribes to composer storage, license and editing-enabled events. Only one layer's
 * EditRemoved event is hooked at a time, tracked in a field so it can be detached before another
 * layer is hooked. When an edit is removed or the composer is cleaned, the current tab's selection
 * is cleared through the UI dispatcher. State and composer changes re-check the selection, the
 * add-preset flag and the reset command. A newly created preset whose uuid the provider does not
 * yet know switches the view to the User tab and builds a user template model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Primitives;
using Common.Localizer.Helpers;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Prism.Commands;
using Prism.Events;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.Navigation;
using TalleLin.UI.Interfaces;
using TalleLin.UI.ViewModels.RightPanel.Templates.Base;
using FenteNo.Filters.Tabs.Buttons;
using TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;
using FenteNo.Filters.Tabs;
using TalleLin.UI.ViewModels.RightPanel.Templates.Interfaces;

namespace TalleLin.UI.ViewModels.RightPanel.Templates
{
    public class PresetsTabsViewModel : TabbedFrameViewModel<ICollectionsTabViewModel>, INavigationItem
    {
        /// <summary>
        /// Created once by the factory in the constructor and returned by GetTabButtons. Every
        /// lookup uses null-conditional access, so a null list only means no tab gets selected.
        /// </summary>
        private readonly List<ITabButton<ICollectionsTabViewModel>> _tabButtons;
        private readonly IDispatcher _uiDispatcher;
        private readonly IEventAggregator _eventAggregator;
        private readonly IExtensionsManager _extensionsManager;
        /// <summary>
        /// Tab of the button whose translated name equals the translated "Color". It is null when
        /// no button matches, and then SetFirstTab selects nothing.
        /// </summary>
        private readonly ICollectionsTabViewModel _defaultTab;

        private readonly IPresetsProvider _presetsProvider;
        private readonly IPresetsStorage _presetsStorage;
        private readonly string _defaultPresetTabName;
        private readonly string _defaultPresetName = "Untitled preset";

        /// <summary>
        /// Starts from whether a composer exists at construction. After that it follows
        /// EditingEnabledChanged events.
        /// </summary>
        private bool _isEnabled = false;

        /// <summary>
        /// The only layer whose EditRemoved is hooked. It is kept so the handler can be detached
        /// before another layer is hooked.
        /// </summary>
        private ILayerModel _lastSubscribeLayer;

        #region Commands

        private DelegateCommand _addPresetCommand;
        public DelegateCommand AddPresetCommand
        {
            get
            {
                // Created lazily on first read and reused afterwards.
                return _addPresetCommand ?? (_addPresetCommand = new DelegateCommand(AddPreset));
            }
        }

        private DelegateCommand _resetPresetsCommand;

        public DelegateCommand ResetPresetsCommand
        {
            get
            {
                return _resetPresetsCommand ?? (_resetPresetsCommand = new DelegateCommand(ResetPresetsExecute));
            }
        }

        public event Action<bool> VisibilityChanged;

        public bool IsSelected
        {
            get; set;
        }


        private bool _isCanAddPreset;
        public bool IsCanAddPreset
        {
            get { return _isCanAddPreset; }
            set
            {
                SetProperty(ref _isCanAddPreset, value);
            }
        }

        /// <summary>
        /// Computed on every read. Bindings learn of changes through the RaisePropertyChanged call
        /// in SetIsCanAddPreset.
        /// </summary>
        public bool CanResetPresets
        {
            get { return ResetPresetsCanExecute(); }
        }
        #endregion
        public override string BackTitle
        {
            get
            {
                // Null while no tab is selected.
                return CurrentTab?.Title.Translate();
            }
        }


        public override bool IsBackButtonVisible
        {
            get
            {
                return false;
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public PresetsTabsViewModel(IDispatcher uiDispatcher, IEventAggregator eventAggregator, ITemplatesTabNavigator tabNavigator,
            IImageComposerStorage composerStorage, IPresetsButtonsFactory buttonsFactory, IExtensionsManager extensionsManager,
            ILicenseChecker licenseChecker, IPresetsProvider presetsProvider,IPresetsStorage presetsStorage)
            : base(uiDispatcher, tabNavigator, composerStorage)
        {
            // Translated so it matches the translated button names compared against it below.
            _defaultPresetTabName = "Color".Translate();
            _tabButtons = buttonsFactory.CreateTabButtons();
            _uiDispatcher = uiDispatcher;
            _eventAggregator = eventAggregator;
            _presetsProvider = presetsProvider;
            _eventAggregator.GetEvent<EditingEnabledChanged>().Subscribe(OnEditingEnabledChanged, ThreadOption.UIThread);
            _extensionsManager = extensionsManager;
            _presetsStorage = presetsStorage;

            _defaultTab = _tabButtons?.FirstOrDefault(tabButton => (tabButton.TabButtonName.Translate() == _defaultPresetTabName))?.GetTab();

            composerStorage.CurrentLayerChanged += OnCurrentLayerChanged;
            composerStorage.ComposerCleaning += OnComposerCleaning;
            composerStorage.PresetCreated += OnPresetCreated;
            composerStorage.StateChanged += OnStateChanged;
            composerStorage.ComposerChanged += OnComposerChanged;

            licenseChecker.UserChanged += OnUserChanged;

            // Must run after _defaultTab is assigned, because SetFirstTab does nothing while it is
            // null.
            SetFirstTab();
            IsEnabled = composerStorage.CurrentImageComposer != null;
        }

        public override void OnNavigateFrom()
        {
            base.OnNavigateFrom();

            // Leaving the panel drops the highlighted preset in the current tab.
            RemoveCurrentSelection();
        }

        public override void OnNavigateTo()
        {
            base.OnNavigateTo();

            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
        }

        protected override void SetFirstTab()
        {
            // Acts only when no tab is chosen yet, so an existing choice is never overridden.
            if (CurrentTab == null && _defaultTab != null)
            {
                // The button is found by comparing translated names, not by tab reference.
                var tabButton = _tabButtons?.FirstOrDefault(tabButton => (tabButton.TabButtonName.Translate() == _defaultTab.TypeName.Translate()));
                CheckButton(tabButton);
            }
        }

        private void UpdateSubscription(ILayerModel layer)
        {
            // Detaching first keeps at most one layer hooked. A null layer leaves none hooked.
            UnsubscribeFromLayerEvents();
            SubscribeToLayerEvents(layer);
        }

        private void SubscribeToLayerEvents(ILayerModel layer)
        {
            if (layer != null)
            {
                layer.EditRemoved += OnEditRemoved;
                _lastSubscribeLayer = layer;
            }
        }

        private void UnsubscribeFromLayerEvents()
        {
            if (_lastSubscribeLayer != null)
            {
                _lastSubscribeLayer.EditRemoved -= OnEditRemoved;
                _lastSubscribeLayer = null;
            }
        }

        private void OnComposerCleaning(IImageComposer obj)
        {
            UnsubscribeFromLayerEvents();
            // Clearing the selection is queued on the UI dispatcher rather than run inside the
            // event.
            _uiDispatcher.BeginInvoke(RemoveCurrentSelection);
        }

        private void OnCurrentLayerChanged(CurrentLayerChangedEventArgs obj)
        {
            UpdateSubscription(obj?.CurrentLayer);
        }

        private void OnEditRemoved()
        {
            _uiDispatcher.BeginInvoke(RemoveCurrentSelection);
        }

        private void RemoveCurrentSelection()
        {
            CurrentTab?.RemoveSelection();
        }

        private void OnPresetCreated(PresetInfo info)
        {
            // Runs AddTemplateAsync on the UI dispatcher at Normal priority. The returned
            // operation is discarded, so this handler returns without waiting.
            _ = _uiDispatcher.InvokeAsync(() => AddTemplateAsync(info), DispatcherPriority.Normal);
        }

        private async Task AddTemplateAsync(PresetInfo info)
        {
            // A preset whose uuid the provider already knows is ignored, so the same preset is not
            // added twice.
            if (_presetsProvider.GetTemplateByGuid(info.Uuid) == null)
            {
                // The current tab becomes the first tab of type User before the template model is
                // created.
                if (CurrentTab.Type != PresetType.User)
                {
                    CurrentTab = this._tabButtons?.FirstOrDefault(x => x.GetTab().Type == PresetType.User).GetTab();
                }

                await _presetsProvider.CreateUserTemplateModelAsync(info.Folder);
            }
        }

        protected override List<ITabButton<ICollectionsTabViewModel>> GetTabButtons()
        {
            return _tabButtons;
        }

        protected override void OnFrameContentChanged()
        {
            base.OnFrameContentChanged();
            var newContent = MainFrame?.Content as BasePresetsTab;
            RaisePropertyChanged(nameof(IsBackButtonVisible));
        }

        protected override async Task ChangeTabAsync(ICollectionsTabViewModel oldTab, ICollectionsTabViewModel newTab)
        {
            await base.ChangeTabAsync(oldTab, newTab);
            // Stores the new tab's type name only after the base tab change has finished.
            _presetsStorage.SetCurrentPresetTab(newTab.TypeName);
        }

        private void AddPreset()
        {
            _presetsProvider.CreateTemplate(_defaultPresetName.Translate());
        }

        private void ResetPresetsExecute()
        {
            _composerStorage.CurrentImageComposer?.ResetPresets();
        }

        private bool ResetPresetsCanExecute()
        {
            IImageComposer composer = _composerStorage.CurrentImageComposer;

            // With no composer, reset cannot run and CanResetPresets reads false.
            if (composer == null) { return false; }

            return composer.IsFirstPresetStored();
        }

        private void OnStateChanged(CreatedImageState state)
        {
            // Order: update the selection, then the add flag, which also refreshes
            // CanResetPresets, then the reset command's can-execute state.
            CheckSelection();
            SetIsCanAddPreset();
            // Only raised if the command has already been created.
            _resetPresetsCommand?.RaiseCanExecuteChanged();
        }

        private void CheckSelection()
        {
            IImageComposer imageComposer = _composerStorage.CurrentImageComposer;
            if (imageComposer != null)
            {
                CurrentTab?.CheckSelection(imageComposer.GetPresetInfo());
            }
        }

        private void OnComposerChanged(object newComposer)
        {
            // Hooks the new composer's current layer. With no composer this only unhooks the
            // previous layer.
            UpdateSubscription(_composerStorage.CurrentImageComposer?.CurrentLayer);
            SetIsCanAddPreset();
        }

        void SetIsCanAddPreset()
        {
            IImageComposer imageComposer = _composerStorage.CurrentImageComposer;
            // Example: a composer whose IsOriginalImageState is true gives false, because there is
            // nothing to save as a preset. No composer also gives false.
            IsCanAddPreset = imageComposer != null ? !imageComposer.IsOriginalImageState : false;
            RaisePropertyChanged(nameof(CanResetPresets));
        }

        protected override bool NeedClearBackEntries(ICollectionsTabViewModel oldTab, ICollectionsTabViewModel newTab)
        {
            // Back entries are cleared when the titles differ. Two null tabs compare equal and
            // give false; one null gives true.
            return oldTab?.Title != newTab?.Title;
        }

        private bool IsDefaultTab()
        {
            return CurrentTab == _defaultTab;
        }

        /// <summary>
        /// Any user change asks the extensions manager to update templates. The user name is not
        /// used.
        /// </summary>
        private void OnUserChanged(string userName)
        {
            _extensionsManager.RaiseUpdateTemplates();
        }

        private void OnEditingEnabledChanged(bool isEnabled)
        {
            // Subscribed with ThreadOption.UIThread, so this setter runs on the UI thread.
            IsEnabled = isEnabled;
        }
    }
}
