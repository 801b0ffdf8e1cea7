/*
 * Wraps a FilterModel for one filter panel. It forwards navigation, expand and collapse steps to
 * both the base view model and the model, and turns model events into property-change
 * notifications. The linear, horizon, radial and paint brush settings are re-synced from the
 * model's mask visibility when expansion finishes, when collapse finishes and on every
 * UpdateFilter. Finishing a collapse adds the filter to the collapsed-filters settings, and
 * finishing an expand removes it again. For the "Basic" filter, finishing an expand can also move
 * into mask editing.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Settings;
using Common.UI.ViewModels;
using Common.UI.ViewModels.BrushSettings;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FilterType = Common.Infrastructure.Enums.FilterType;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;

namespace FenteNo.Filters.ViewModels
{
    public class FilterViewModel : BaseFilterViewModel
    {
        private readonly FilterModel _filterModel;
        protected INavigationManager NavigationManager { get; }
        private readonly ICommonSettings _commonSettings;

        private readonly BaseBrushSettingsViewModel _linearSettingsViewModel;
        private readonly BaseBrushSettingsViewModel _horizonSettingsViewModel;

        private bool _isQuickCompare;

        private string _parentPanelName;
        /// <summary>
        /// Set in ExpandFinished from the layout state of the model's DTO, after the brush settings
        /// are synced.
        /// </summary>
        private Guid _stateOnExpand;

        public override bool IsQuickCompare
        {
            get => _isQuickCompare;
            set => SetProperty(ref _isQuickCompare, value);
        }

        private ObservableCollection<IFilterItem> _items;
        public override ObservableCollection<IFilterItem> Items
        {
            // Built once on first read from the model's filter items and cached; later reads
            // return the same collection.
            get => _items ?? (_items = CreateItems());
        }

        public override bool IsMaskingVisible => _filterModel.IsMaskingEnabled;
        public override bool IsMenuVisible => _filterModel.IsMenuVisible;
        public bool IsLensIconVisible => _filterModel.FilterType == FilterType.LensCorrection;
        /// <summary>
        /// Exact, case-sensitive match on the untranslated name, so only the filter named "Basic"
        /// gets this behavior.
        /// </summary>
        public override bool IsMaskingAlwaysEnabled => _filterModel.NameOriginal == "Basic";
        public override bool IsLockEditVisible => _filterModel.IsLocked;

        public override NavigationToViewEnum MaskMode => _filterModel.MaskMode;

        public override PaintBrushSettingsViewModel PaintSettingsViewModel { get; }

        public override RadialSettingsViewModel RadialSettingsViewModel { get; }

        public string ParentPanelName => _parentPanelName;

        public FilterViewModel(FilterModel filterModel, string parentPanelName,
            PaintBrushSettingsViewModel settingsViewModel, RadialSettingsViewModel radialSettingsViewModel,
            INavigationManager navigationManager, IInstrumentCollapser collapser, 
            BaseBrushSettingsViewModel linearSettingsViewModel, BaseBrushSettingsViewModel horizonSettingsViewModel, 
            IMaskNavigator maskNavigator, ICommonSettings commonSettings,
            IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper)
            : base(collapser, filterModel, navigationManager, maskNavigator, commonSettings, featuresDiscoverabilityHelper)
        {
            _filterModel = filterModel;
            _parentPanelName = parentPanelName;
            _commonSettings = commonSettings;
            NavigationManager = navigationManager;
            PaintSettingsViewModel = settingsViewModel;       
            RadialSettingsViewModel = radialSettingsViewModel;
            _linearSettingsViewModel = linearSettingsViewModel;
            _horizonSettingsViewModel = horizonSettingsViewModel;
            
            // The model keeps references to this view model through these three handlers until
            // they are removed.
            _filterModel.FilterUpdated += OnFilterUpdated;
            _filterModel.FilterModelChanged += OnFilterModelChanged;
            _filterModel.FilterApplicableChanged += FilterApplicableChanged;
        }

        public override FilterModel GetModel()
        {
            return _filterModel;
        }

        /// <summary>
        /// Raises CanExecuteChanged afterwards so the use command is re-evaluated against the new
        /// applicability.
        /// </summary>
        private void FilterApplicableChanged(bool isAccessible)
        {
            SetFilterApplicable(isAccessible);
            this.IsUseCommand.RaiseCanExecuteChanged();
        }

        private void SetFilterApplicable(bool isApplicable)
        {
            // The model value is written before the two notifications, so listeners that read back
            // see the new value.
            this.GetModel().IsFilterApplicable = isApplicable;
            RaisePropertyChanged(nameof(IsFilterApplicable));
            RaisePropertyChanged(nameof(IsAccessible));
        }

        public override void NavigateToFilterPanel()
        {
            // The model navigates first; the lens icon flag is then re-notified, the base
            // navigation runs, and OnFilterUpdated runs last.
            _filterModel.NavigateToFilterPanel();
            RaisePropertyChanged(nameof(IsLensIconVisible));
            base.NavigateToFilterPanel();

            OnFilterUpdated();
        }

        public override void NavigateFromFilterPanel()
        {
            _filterModel.NavigateFromFilterPanel();
            base.NavigateFromFilterPanel();
        }

        protected override void StartExpand(bool isUserExpandFilter)
        {
            // Base bookkeeping runs before the model is told to expand; collapse below uses the
            // same order.
            base.StartExpand(isUserExpandFilter);
            _filterModel.StartExpand();
        }

        protected override void StartCollapse()
        {
            base.StartCollapse();
            _filterModel.StartCollapse();
        }

        protected override void ExpandFinished()
        {
            SetCurrentBrushSettings();

            // Captured after the brush settings are synced, before any switch into mask editing.
            _stateOnExpand = GetCurrentState();

            if (IsMaskingAlwaysEnabled)
            {
                // Mask editing starts only when the Basic module is current or brush mode is
                // active; in any other module expansion leaves masking alone.
                if (NavigationManager.IsCurrentModule(NavigationToViewEnum.Basic) ||
                    NavigationManager.IsBrushMode())
                {
                    EnableMasking();
                }
            }

            // Removes the entry that OnFinishedCollapse adds, using the same tab index 0.
            _commonSettings.DeleteCollapsedFilters(FilterType, 0);
        }

        protected override void DeleteCommandExecute()
        {
            base.DeleteCommandExecute();
        }

        protected override Task FinishCollapseAsync()
        {
            // Runs synchronously and returns an already completed task.
            SetCurrentBrushSettings();

            OnFinishedCollapse();

            return Task.CompletedTask;
        }

        protected override void OnAdjustmentReset()
        {
            // The returned task is not awaited, so this method returns before brush mode has
            // finished exiting.
            NavigationManager.ExitBrushModeAsync();
        }

        public virtual void OnFinishedCollapse()
        {
            _filterModel.OnFinishedCollapse();
            var defaultTab = 0;
            // The tab index recorded is always 0, matching the removal in ExpandFinished.
            _commonSettings.AddCollapsedFilters(FilterType, defaultTab);
        }

        /// <summary>
        /// Tab changes cause no extra work in this view model.
        /// </summary>
        protected override void CurrentTabChangedExecute()
        {
        }

        public override void UpdateFilter()
        {
            base.UpdateFilter();
            SetCurrentBrushSettings();
        }

        private void SetCurrentBrushSettings()
        {
            // One mask-visibility value is pushed to all four brush settings view models, so they
            // stay consistent.
            bool isMaskVisible = GetModel().BrushSettings.IsMaskVisible;
            _linearSettingsViewModel.SetSettings(isMaskVisible);
            _horizonSettingsViewModel.SetSettings(isMaskVisible);
            RadialSettingsViewModel.SetSettings(isMaskVisible);
            PaintSettingsViewModel.SetSettings(isMaskVisible);
        }

        private Guid GetCurrentState()
        {
            // Casts the DTO to ILayout; a DTO that does not implement it throws
            // InvalidCastException.
            return ((ILayout)_filterModel.GetDTO()).State;
        }

        protected override void QuickCompareCommandExecute(bool? isQuickCompare)
        {
            // A null argument, or asking again for a compare that is already on, turns compare off;
            // the model's QuickCompareOff is called on this path when compare was on.
            if (isQuickCompare == null || (IsQuickCompare && IsQuickCompare == isQuickCompare))
            {
                if (IsQuickCompare)
                    GetModel().QuickCompareOff();
                IsQuickCompare = false;
                return;
            }

            // Example: compare off and argument true turns it on through QuickCompareOn; compare
            // on and argument false reaches here and calls QuickCompareOff.
            IsQuickCompare = isQuickCompare.Value;
            
            var filterModel = GetModel();
            
            if (IsQuickCompare)
                filterModel.QuickCompareOn();
            else
                filterModel.QuickCompareOff();
        }

        protected virtual void EnableMasking()
        {
            // The model is prepared before navigation; the navigation task is not awaited.
            GetModel().PrepareModelForEditMask();
            var maskMode = MaskMode;

            NavigationManager.NavigateToModuleAsync(maskMode);
        }

        protected ObservableCollection<IFilterItem> CreateItems()
        {
            return _filterModel.GetFilterItems().ToObservableCollection();
        }

        protected override DiscoverableFeatures GetDiscoverableFeature()
        {
            // Spaces are removed and "Filter" is appended, e.g. "Black And White" becomes
            // "BlackAndWhiteFilter". The parse ignores case, and a null name yields just "Filter".
            var featureName = NameOriginal?.Replace(" ", string.Empty) + "Filter";
            if (Enum.TryParse(featureName, true, out DiscoverableFeatures feature))
                return feature;

            return DiscoverableFeatures.None;
        }

        public override void Dispose()
        {
            base.Dispose();
            // The base disposal runs before the handler is removed from the model.
            _filterModel.FilterApplicableChanged -= FilterApplicableChanged;
        }

        private string GetFullFilterName()
        {
            // Returns empty when either part is null or empty; otherwise e.g. "Color" and
            // "Saturation" give "Color_Saturation".
            if(string.IsNullOrEmpty(ParentPanelName)|| string.IsNullOrEmpty(NameOriginal))
                return string.Empty;
            
            return ParentPanelName + "_" + NameOriginal;
        }
    }
}
