/*
 * Keeps one right-panel tab's filter views in step with the image composer. The views are built
 * once from the button info's items. When the composer changes, the crop changes, the layer is
 * switched or a layer is updated, the tab fetches that layer's edit models and gives each filter,
 * on the dispatcher, the edit whose filter type matches. A LayerUpdated handler follows whichever
 * layer is current. Tabs with a non-negative people group index also keep handlers on that group's
 * person and group layers. Filter value updates, people updates, state restores and composer
 * cleaning all raise IsFiltersChanged, and tool mode wraps a refine-mask view entered through
 * StartRefineMaskMode.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics.Loggers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Core.Storages;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure;
using Common.Localizer.Helpers;
using Common.Settings;
using Prism.Events;
using FenteNo.Filters.Interfaces;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Base;
using IButtonInfo = FenteNo.Filters.DataModels.PanelItems.IButtonInfo;
using IEventAggregator = Prism.Events.IEventAggregator;

namespace FenteNo.RightPanel.ViewModels.Tabs
{
    public class EditsViewModel : BaseEditTabViewModel
    {
        private readonly IFiltersFactory _filtersFactory;
        private readonly IImageComposerStorage _imageComposerStorage;
        private readonly IInstrumentCollapser _instrumentCollapser;
        private readonly IDispatcher _dispatcher;
        private readonly IFiltersAvailabilityProvider _filtersAvailabilityProvider;
        private readonly IButtonInfo _buttonInfo;
        private readonly IModeManager _modeManager;
        private readonly IToolsFiltersTabStateReporter _tabStateReporter;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        private readonly EffectAnalyticsTracker _effectAnalyticsTracker;
        private readonly IPluginHelper _pluginHelper;
        private readonly ICommonSettings _settings;
        /// <summary>
        /// True only after EnterToolMode has found an ITool view, and reset by ExitToolMode;
        /// ExitToolMode does nothing while it is false.
        /// </summary>
        private bool _isToolMode;
        private double _scrollPosition;
        /// <summary>
        /// The one layer that currently has OnLayerUpdated attached, kept so the handler can be
        /// removed after CurrentLayer has already moved to another layer.
        /// </summary>
        private ILayerModel _lastLayerSubscribe = null;
        /// <summary>
        /// Filled by CreateEditsViews with views whose settings ask for expansion, then applied and
        /// cleared by the first InitFilterModels run that reaches the dispatcher step.
        /// </summary>
        private readonly List<IEditFilterView> _editsToExpand = new();
        /// <summary>
        /// Created on the first EnterToolMode and reused on later entries.
        /// </summary>
        private IEditFilterView _refineMaskEdit;
        /// <summary>
        /// Set only on people tabs, from the data of the People filter view; GetIsFiltersChanged
        /// and the PeopleInited handler read it.
        /// </summary>
        private IPeopleInstrumentViewModel _peopleViewModel;
        /// <summary>
        /// This tab group's people layers as captured at subscription time; it stays null until a
        /// persons update or a composer cleaning fills it.
        /// </summary>
        private IEnumerable<ILayerModel> _tabPeopleLayers;
        /// <summary>
        /// Carries true when any filter (or, on people tabs, the people layers view model) reports
        /// changes, and false after a composer is cleaned.
        /// </summary>
        public event Action<bool> IsFiltersChanged;

        public string HintText => _buttonInfo.Hint.Translate();

        public override bool MaskingAvailable => _buttonInfo.MaskingAvailable;

        public override bool IsToolsTab => _buttonInfo.IsToolsTab;

        public SortedObservableCollection<IEditFilterView> Edits { get; } = new RangeObservableCollection<IEditFilterView>();

        public bool IsToolMode
        {
            get => _isToolMode;
            set => SetProperty(ref _isToolMode, value);
        }

        public double ScrollPosition
        {
            get => _scrollPosition;
            set => SetProperty(ref _scrollPosition, value);
        }

        public EditsViewModel(IButtonInfo buttonInfo, IFiltersFactory filtersFactory, IImageComposerStorage imageComposerStorage,
            IInstrumentCollapser collapser, IToolsFiltersTabStateReporter tabStateReporter,
            IDispatcher dispatcher, IFiltersAvailabilityProvider filtersAvailabilityProvider,
            IRightPanelNavigationModel rightPanelNavigationModel, IModeManager modeManager,
            IPluginHelper pluginHelper, EffectAnalyticsTracker effectAnalyticsTracker, ICommonSettings settings) :
            base(imageComposerStorage, collapser, buttonInfo.Name.ToString(), tabStateReporter, buttonInfo.Identifier)
        {
            _buttonInfo = buttonInfo;
            _filtersFactory = filtersFactory;
            _pluginHelper = pluginHelper;
            _instrumentCollapser = collapser;
            _tabStateReporter = tabStateReporter;
            _dispatcher = dispatcher;
            _modeManager = modeManager;
            _settings = settings;
            _effectAnalyticsTracker = effectAnalyticsTracker;
            _filtersAvailabilityProvider = filtersAvailabilityProvider;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            _imageComposerStorage = imageComposerStorage;

            _imageComposerStorage.ComposerChanged += OnComposerChanged;
            _imageComposerStorage.ComposerCleaning += OnComposerCleaning;
            _imageComposerStorage.PersonsListUpdated += OnPersonsListUpdated;
            _imageComposerStorage.CropChanged += OnCropChanged;
            _imageComposerStorage.StateRestored += OnStateRestored;
        }


        /// <summary>
        /// Builds the views only once: while Edits holds items, later calls return at once. If no
        /// view could be made, Edits stays empty and the next call tries again.
        /// </summary>
        public override void CreateFiltersView()
        {
            if (Edits.Any())
            {
                return;
            }

            var editsViews = CreateEditsViews()?.ToList();

            Edits.AddRange(editsViews);

            // Each view's FilterValuesUpdated is routed to OnFilterUpdated so that
            // IsFiltersChanged follows value edits; this hook is never removed here.
            Edits.ForEachNullSafe(x => x.Data.FilterValuesUpdated += OnFilterUpdated);

            if (IsPeopleTab())
            {
                _peopleViewModel = Edits?.FirstOrDefault(x => x.Data.FilterType == FilterType.People)?.Data as IPeopleInstrumentViewModel;
            }
        }

        /// <summary>
        /// The mode change is waited for before the panel navigates, and the layer handler is
        /// attached last, to the layer that is current at that point.
        /// </summary>
        public override void OnNavigateTo()
        {
            base.OnNavigateTo();
            CheckMode();
            NavigateToPanel();
            UpdateSubscribesToLayerEvents();
        }

        public override void OnNavigateFrom()
        {
            // Tool mode is left without discarding changes; the call inside NavigateFromPanel then
            // finds IsToolMode already false and does nothing.
            ExitToolMode(false);
            NavigateFromPanel();
            base.OnNavigateFrom();
            // Detaching here stops OnLayerUpdated from re-initialising this tab's filters while
            // another tab is shown.
            UnsubscribesFromLayerEvents();
        }

        public override void PanelClosed()
        {
            base.PanelClosed();
            Edits.ForEachNullSafe(x => x.Data?.ParentPanelClosed());
        }

        public override void PanelOpened()
        {
            base.PanelOpened();
            Edits.ForEachNullSafe(x => x.Data?.ParentPanelOpened());
        }

        public override void StartRefineMaskMode()
        {
            EnterToolMode();
        }

        private void CheckMode()
        {
            // Wait blocks the calling thread until the asynchronous mode change completes, so
            // navigation continues only in the new mode.
            _modeManager.ChangeModeIfNeedAsync().Wait();
        }

        private void OnComposerChanged(IImageComposer imageComposer)
        {
            // A null composer passes a null layer, for which GetEditsModels yields null and the
            // filters keep their current models.
            InitFilterModels(imageComposer?.CurrentLayer);
            UpdateSubscribesToLayerEvents();
        }

        /// <summary>
        /// Re-binds every filter view to the given layer's edits. Tool mode is left first, and the
        /// method returns when no composer is current. The layer's edits cache is cleared before
        /// its edits are read. When the layer is null, the views keep their current models.
        /// Otherwise, on the dispatcher, each view gets its matching edit or null.
        /// </summary>
        private void InitFilterModels(ILayerModel layer)
        {
            ExitToolMode(false);
            if (_imageComposerStorage.CurrentImageComposer == null)
            {
                return;
            }
            ClearEditsCache(layer);
            var newEdits = GetEditsModels(layer);
            if (newEdits == null)
            {
                return;
            }
            _dispatcher.Invoke(() =>
            {
                Edits.ForEachNullSafe(x => SetFilterModel(x?.Data, newEdits, layer));
                // Expansion runs only on the first successful binding after the views are built,
                // because the list is cleared right after.
                if (_editsToExpand.HasItems())
                {
                    _editsToExpand.ForEach(x => x.Data.SetInitExpandStateAsync());
                    _editsToExpand.Clear();
                }
            });
        }

        private void NavigateToPanel()
        {
            Edits.ForEachNullSafe(x => x.Data?.NavigateToFilterPanel());
            // Collapses the last expanded instrument so the tab opens with its filters folded.
            _instrumentCollapser.FastCollapseLastExpanded();
            _tabStateReporter.RaiseEditsTabLoaded();
            _effectAnalyticsTracker.SetPanelName(_buttonInfo.Name);
        }

        /// <summary>
        /// Tool mode is left before the filters are told about the navigation, so a tool view is
        /// never left active on a hidden panel.
        /// </summary>
        protected virtual void NavigateFromPanel()
        {
            ExitToolMode(false);
            Edits.ForEachNullSafe(x => x.Data?.NavigateFromFilterPanel());
            _instrumentCollapser.FastCollapseLastExpanded();
            _tabStateReporter.RaiseEditsTabLoaded();
        }

        public override void ExitToolMode()
        {
            ExitToolMode(false);
        }

        /// <summary>
        /// The filters are awaited one after another in Edits order, so each finishes before the
        /// next starts.
        /// </summary>
        public override async Task StartNavigateFromAsync(ButtonType navigateToButtonType)
        {
            foreach (var filter in Edits)
            {
                await (filter.Data?.StartNavigateFromFilterPanelAsync(navigateToButtonType));
            }
        }

        /// <summary>
        /// When no edit matches the filter type, SetEditModel receives null together with the
        /// layer.
        /// </summary>
        private void SetFilterModel(IInstrument instrument, IEnumerable<IEditModel> currentEditModels, ILayerModel layerModel)
        {
            if (instrument != null)
            {
                // A filter's items are made before its model takes an edit, shown or not: the
                // models read them when their edit is set.
                _ = (instrument as BaseInstrumentViewModel)?.Items;
                instrument.InstrumentModel?.SetEditModel(FindEditModelByFilterType(currentEditModels, instrument.FilterType), layerModel);
            }
        }

        /// <summary>
        /// Returns the first edit of the same filter type. The two portrait relighting types count
        /// as one: a PortraitProRelighting filter takes a PortraitRelighting edit when that edit
        /// comes first, and the reverse also holds.
        /// </summary>
        private IEditModel FindEditModelByFilterType(IEnumerable<IEditModel> newEdits, FilterType filterType)
        {
            return newEdits.FirstOrDefault(edit =>
                edit.FilterType == filterType ||
                ((filterType is FilterType.PortraitRelighting or FilterType.PortraitProRelighting) && (edit.FilterType is FilterType.PortraitRelighting or FilterType.PortraitProRelighting)));
        }

        protected virtual void OnFilterUpdated()
        {
            RaiseIsFiltersChanged(GetIsFiltersChanged());
        }

        /// <summary>
        /// People tabs answer only from the people layers view model and give false when it or its
        /// layers view model is missing; other tabs answer true if any view reports a changed
        /// filter.
        /// </summary>
        private bool GetIsFiltersChanged()
        {
            if (IsPeopleTab())
            {
                return _peopleViewModel?.PeopleLayersViewModel?.IsChanged ?? false;
            }

            return Edits?.Any(filter => filter.Data.IsFilterChanged) == true;
        }
        
        /// <summary>
        /// Runs before the composer is cleared, while its people layers can still be reached for
        /// detaching.
        /// </summary>
        private void OnComposerCleaning(IImageComposer composer)
        {
            UnsubscribeFromPeopleLayerEvents(composer);
            // Raised on the dispatcher so subscribers always see the reset to false there.
            _dispatcher.Invoke(() => { RaiseIsFiltersChanged(false); });
        }

        private void OnPersonsListUpdated(IReadOnlyCollection<Person> collection)
        {
            SubscribeToPeopleLayerEvents();
        }

        private void OnCropChanged()
        {
            // Only the Crop tab reacts, and it always binds to the base layer, not the current
            // one.
            if (Type == ButtonType.Crop)
            {
                InitFilterModels(_imageComposerStorage.CurrentImageComposer?.BaseLayer);
            }
        }

        /// <summary>
        /// After a restore, every people layer state is refreshed and the change flag is
        /// recomputed. The People view is navigated to again only if this tab is the one shown.
        /// </summary>
        private void OnStateRestored()
        {
            if (IsPeopleTab())
            {
                var peopleEdity = Edits.FirstOrDefault(x => x.Data.FilterType == FilterType.People);
                (peopleEdity?.Data?.InstrumentModel as PeopleModel)?.UpdateAllPeopleLayers();
                RaiseIsFiltersChanged(GetIsFiltersChanged());

                if (_tabStateReporter.CurrentTab == Type)
                {
                    peopleEdity?.Data?.NavigateToFilterPanel();
                }
            }
        }

        private void RaiseIsFiltersChanged(bool isFiltersChanged)
        {
            IsFiltersChanged?.Invoke(isFiltersChanged);
        }

        private void ClearEditsCache(ILayerModel layer)
        {
            layer?.ClearEditsCache();
        }

        /// <summary>
        /// Filters the layer's edits against the lite-version list. An edit of an unsupported type
        /// is kept only while it is not reset. For example, if type X is listed, a reset X edit is
        /// dropped and the X filter then receives null from FindEditModelByFilterType. The list is
        /// materialised once, but the Where is lazy and is re-evaluated each time the result is
        /// enumerated.
        /// </summary>
        private IEnumerable<IEditModel> GetEditsModels(ILayerModel layer)
        {
            var notSupportedTools = _filtersAvailabilityProvider.NotSupportedLiteVersionFilters.ToList();
            IEnumerable<IEditModel> layerEdits = layer?.GetEdits();
            if (layerEdits != null && notSupportedTools.Any())
            {
                layerEdits = layerEdits.Where(x => !notSupportedTools.Contains(x.FilterType) || !x.IsReseted);
            }

            return layerEdits;
        }

        /// <summary>
        /// A null new layer is ignored. A people layer makes base-layer tabs re-bind to the base
        /// layer, and other tabs re-bind to it only when they are the shown tab. A non-people layer
        /// makes every non-people tab re-bind, to the base layer or to the new layer. The layer
        /// handler is then moved in all non-null cases.
        /// </summary>
        protected override void OnCurrentLayerChanged(CurrentLayerChangedEventArgs e)
        {
            if (e.CurrentLayer == null)
            {
                return;
            }
            
            var isPeopleLayer = e.CurrentLayer.IsPeopleLayer;
            var isBaseLayerTab = IsBaseLayerTab();

            if (isPeopleLayer)
            {
                if (isBaseLayerTab)
                {
                    InitFilterModels(_imageComposerStorage.CurrentImageComposer?.BaseLayer);
                }
                else if (_tabStateReporter.CurrentTab == Type)
                {
                    InitFilterModels(e.CurrentLayer);
                }
            }
            else if (!IsPeopleTab())
            {
                InitFilterModels(isBaseLayerTab
                    ? _imageComposerStorage.CurrentImageComposer?.BaseLayer
                    : e.CurrentLayer);
            }

            UpdateSubscribesToLayerEvents();
        }

        /// <summary>
        /// Turns each button item into a filter view through the factory. Items mapping to
        /// FilterType.None, items excluded by IsNeedCreateEdit and null views are skipped. An
        /// exception on one item is logged and does not stop the rest.
        /// </summary>
        private IEnumerable<IEditFilterView> CreateEditsViews()
        {
            var editsInfo = _buttonInfo?.Items.OrEmptyIfNull().ToList();
            var result = new List<IEditFilterView>();

            foreach (var editInfo in editsInfo)
            {
                try
                {
                    var filter = editInfo.Identifier.ToFilterType();
                    if (filter != FilterType.None && IsNeedCreateEdit(filter))
                    {
                        var view = _filtersFactory.GetOrCreateView(filter, _buttonInfo);
                        if (view != null)
                        {
                            result.Add(view);
                            // The people group index is passed as the tab index, so the expand
                            // setting is looked up per people group.
                            if (ShouldExpandEdit(filter, _buttonInfo.PeopleEditsGroupIndex))
                            {
                                _editsToExpand.Add(view);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Warning($"Can't create filter {editInfo.Identifier}", ex);
                }
            }

            return result;
        }

        private bool IsNeedCreateEdit(FilterType filterType)
        {
            var result = true;
            // FaceEnhance is the only filter left out, and only when running as a Photoshop
            // plugin.
            if (_pluginHelper.IsPhotoshopPlugin() && filterType == FilterType.FaceEnhance)
            {
                result = false;
            }

            return result;
        }

        private bool ShouldExpandEdit(FilterType filterType, int tabIndex)
        {
            return _settings.IsNeedExpandFilter(filterType, tabIndex);
        }

        protected override void ExitModeCommandExecute()
        {
            ExitToolMode(discardChanges: false);
        }
        
        /// <summary>
        /// Tool mode is exited with discarding first, then the state saved by EnterToolMode is
        /// restored.
        /// </summary>
        protected override async Task DiscardCommandExecuteAsync()
        {
            ExitToolMode(discardChanges: true);
            await RestoreInitialStateAsync();
        }

        private void EnterToolMode()
        {
            // The state is stored before the tool view is selected so that
            // DiscardCommandExecuteAsync can return to it.
            StoreInitialState();
            if (_refineMaskEdit == null)
            {
                _refineMaskEdit = _filtersFactory.GetOrCreateView(FilterType.L5RefineMask, _buttonInfo);
            }
            SelectedEdit = _refineMaskEdit;
            // When the refine-mask view is missing or its data is not an ITool, the selection is
            // cleared and tool mode is not entered.
            if (SelectedEdit?.Data is ITool modeView)
            {
                IsToolMode = true;
                modeView.EnterToolMode();
            }
            else
            {
                SelectedEdit = null;
            }
        }

        /// <summary>
        /// Does nothing unless tool mode is on and the selected view is an ITool; on exit it clears
        /// the selection and leaves the tools tab.
        /// </summary>
        private void ExitToolMode(bool discardChanges)
        {
            if (IsToolMode)
            {
                if (SelectedEdit?.Data is ITool modeView)
                {
                    modeView.ExitToolMode(discardChanges);
                    IsToolMode = false;
                    SelectedEdit = null;
                    _rightPanelNavigationModel.ExitToolsTab();
                }
            }
        }

        /// <summary>
        /// Updates the People model only for layers that belong to this tab's captured group.
        /// </summary>
        private void UpdatePeopleLayer(string layerId)
        {
            if (IsPeopleTab() && _tabPeopleLayers.Select(x => x.Id).Contains(layerId))
            {
                var peopleEdity = Edits.FirstOrDefault(x => x.Data.FilterType == FilterType.People);
                (peopleEdity?.Data?.InstrumentModel as PeopleModel)?.UpdateLayerState(layerId);
            }
        }

        /// <summary>
        /// Always detaches first, so repeated calls leave at most one OnLayerUpdated subscription,
        /// on the current layer.
        /// </summary>
        private void UpdateSubscribesToLayerEvents()
        {
            var composer = _imageComposerStorage.CurrentImageComposer;
            UnsubscribesFromLayerEvents();
            if (composer?.CurrentLayer != null)
            {
                _lastLayerSubscribe = composer.CurrentLayer;
                composer.CurrentLayer.LayerUpdated += OnLayerUpdated;
            }
        }

        private void UnsubscribesFromLayerEvents()
        {
            var layer = _lastLayerSubscribe;
            _lastLayerSubscribe = null;
            if (layer != null)
            {
                layer.LayerUpdated -= OnLayerUpdated;
            }
        }

        private void OnLayerUpdated(string layerId)
        {
            // Updates from a layer that is no longer current are ignored.
            if (_imageComposerStorage.CurrentImageComposer?.CurrentLayer?.Id == layerId)
            {
                InitFilterModels(_imageComposerStorage.CurrentImageComposer?.CurrentLayer);
            }
        }

        /// <summary>
        /// Runs on each persons-list update. The layer list is captured again and handlers are
        /// moved to it. PeopleInited is removed before being added, so that subscription never
        /// doubles.
        /// </summary>
        private void SubscribeToPeopleLayerEvents()
        {
            if (IsPeopleTab())
            {
                // The layer list is taken again on each persons update. Handlers on the previously
                // stored layers are removed first.
                if (_tabPeopleLayers != null)
                {
                    foreach (var oldLayer in _tabPeopleLayers)
                    {
                        oldLayer.PeopleLayerUpdated -= OnPeopleLayerUpdated;
                    }
                }
                _tabPeopleLayers = GetAllTabPeopleLayers(_imageComposerStorage?.CurrentImageComposer).ToList();
                foreach (var layer in _tabPeopleLayers)
                {
                    layer.PeopleLayerUpdated += OnPeopleLayerUpdated;
                }

                if (_peopleViewModel != null)
                {
                    _peopleViewModel.PeopleInited -= OnPeopleInit;
                    _peopleViewModel.PeopleInited += OnPeopleInit;
                }
            }
        }

        private void OnPeopleInit()
        {
            RaiseIsFiltersChanged(GetIsFiltersChanged());
        }

        private void UnsubscribeFromPeopleLayerEvents(IImageComposer composer)
        {
            if (IsPeopleTab() && composer != null)
            {
                // With no captured list, the layers are read from the composer being cleaned. The
                // list is kept afterwards rather than reset.
                if (_tabPeopleLayers == null)
                {
                    _tabPeopleLayers = GetAllTabPeopleLayers(composer);
                }

                foreach (var layer in _tabPeopleLayers)
                {
                    layer.PeopleLayerUpdated -= OnPeopleLayerUpdated;
                }

                if (_peopleViewModel != null)
                {
                    _peopleViewModel.PeopleInited -= OnPeopleInit;
                }
            }
        }

        /// <summary>
        /// When the layer belongs to this tab's group and a composer exists, the filters are
        /// re-bound to that layer. The People model is then updated and the change flag is
        /// recomputed even when the layer is not in the group.
        /// </summary>
        private void OnPeopleLayerUpdated(string layerId)
        {
            var composer = _imageComposerStorage.CurrentImageComposer;
            if (composer != null && _tabPeopleLayers.Select(x => x.Id).Contains(layerId))
            {
                InitFilterModels(composer.GetLayerById(layerId));
            }

            UpdatePeopleLayer(layerId);

            RaiseIsFiltersChanged(GetIsFiltersChanged());
        }

        private bool IsPeopleTab()
        {
            // The group index doubles as the people-tab marker: 0 or more is a people tab, and a
            // negative value is not.
            return _buttonInfo.PeopleEditsGroupIndex >= 0;
        }

        private bool IsBaseLayerTab()
        {
            // Only these three tab types edit the base layer whatever layer is current.
            return Type == ButtonType.Crop ||
                   Type == ButtonType.Adjustments ||
                   Type == ButtonType.BackgroundAndForeground;
        }

        /// <summary>
        /// Picks this tab's entry from the composer's people layer groups. An out-of-range index
        /// gives an empty sequence; for example, index 2 with two groups returns nothing. Personal
        /// layers come before group layers, and a missing part counts as empty. The concatenation
        /// is lazy until a caller copies it.
        /// </summary>
        private IEnumerable<ILayerModel> GetAllTabPeopleLayers(IImageComposer composer)
        {
            var edits = composer?.GetPeopleLayers();
            if (edits != null && _buttonInfo.PeopleEditsGroupIndex >= 0 &&
                _buttonInfo.PeopleEditsGroupIndex < edits.Length)
            {
                var editRelatedPeopleLayers = edits[_buttonInfo.PeopleEditsGroupIndex];
                var personalLayers = editRelatedPeopleLayers.PersonalLayers ?? Enumerable.Empty<ILayerModel>();
                var groupLayers = editRelatedPeopleLayers.PeopleGroupLayers?.Values ?? Enumerable.Empty<ILayerModel>();
                return personalLayers.Concat(groupLayers);
            }

            return Enumerable.Empty<ILayerModel>();
        }
    }
}
