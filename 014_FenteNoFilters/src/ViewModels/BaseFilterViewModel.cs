/*
 * Exposes one filter's model state (enabled, applicable, changed, name, blend mode, mask
 * visibility) as bindable properties and forwards panel commands to that model. Every mask action
 * goes through PrepareFilterModel, which first navigates to the brush masking view if the current
 * module is not a mask mode. UpdateMaskCommands and UpdatePasteMaskCommand refresh whether those
 * commands can run. StartExpand subscribes to the mask navigator and StartCollapse unsubscribes,
 * so the two calls are meant to alternate. The constructor subscribes to AdjustmentReset through
 * the shared event aggregator, and Dispose removes that subscription and disposes the model.
 */
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Common.Filters.Interfaces;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Enums;
using Common.Infrastructure;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Settings;
using Prism.Events;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.Filters.Models;
using Common.Core.Interfaces.Instruments;
using Common.Core.Interfaces.Filters;
using Common.Core;
using Common.Core.DataModels;
using Common.MVVM;
using CyraTo;
using Common.Settings.FeaturesDiscoverability;

namespace FenteNo.Filters.ViewModels
{
    [DebuggerDisplay("Name = {" + nameof(Name) + "}")]
    public abstract class BaseFilterViewModel : BaseBrushViewModel, IDisposable
    {
        /// <summary>
        /// Most properties read through GetModel() on every access and cache nothing, so the view
        /// sees a new value only after a change notification is raised, for example from
        /// UpdateFilter.
        /// </summary>
        public override bool IsFilterInLiteVersion => GetModel().IsFilterInLiteVersion;

        public bool IsResetInProgress { get; private set; }

        public bool IsFilterUnchangeable => GetModel().GetDTO().IsFilterUnchangeable;

        /// <summary>
        /// Reads the brush settings of the model given to the constructor, not the one returned by
        /// GetModel().
        /// </summary>
        public override bool IsMaskVisible => _model.BrushSettings.IsMaskVisible;

        public override bool IsFilterEnabled
        {
            get => GetModel().IsFilterEnabled;
            // Writes straight to the model and notifies IsAccessible as well, because IsAccessible
            // is derived from this value; both notifications are raised even when the value did
            // not change.
            set
            {
                GetModel().IsFilterEnabled = value;
                RaisePropertyChanged(nameof(IsFilterEnabled));
                RaisePropertyChanged(nameof(IsAccessible));
            }
        }

        public override bool IsFilterApplicable => GetModel().IsFilterApplicable;

        /// <summary>
        /// True only when the filter is both applicable and enabled.
        /// </summary>
        public override bool IsAccessible => IsFilterApplicable && IsFilterEnabled;

        public override string Name => GetModel().Name;

        public string NameOriginal => GetModel().NameOriginal;

        public uint IdLayout => GetModel().GetDTO().ID;

        public override bool IsFilterEffectsChanged => GetModel().IsFilterEffectsChanged();

        public MiplBlendMode BlendMode => GetModel().BlendMode;

        /// <summary>
        /// Reflects the local _isMaskInverted flag, not model state; InvertFilterMask flips it on
        /// each call, so two inversions bring it back to false.
        /// </summary>
        public bool IsInverted => _isMaskInverted;

        public bool IsNotInverted => !_isMaskInverted;

        public override bool IsFilterChanged => GetModel().IsFilterChanged();

        public ObservableCollection<BlendModeViewModel> BlendModeList
        {
            get => _blendModeList;
            set => SetProperty(ref _blendModeList, value);
        }

        public bool IsStrokeVisible
        {
            get => _isStrokeVisible;
            set => SetProperty(ref _isStrokeVisible, value);
        }

        public bool IsBrushModeSelected
        {
            get => _isBrushModeSelected;
            // UpdateHighlightStroke is passed to SetProperty so that stroke visibility follows
            // brush mode selection.
            set => SetProperty(ref _isBrushModeSelected, value, UpdateHighlightStroke);
        }

        #region Private properties

        private readonly IFilterModel _model;
        private readonly INavigationManager _navigationManager;
        private readonly IMaskNavigator _maskNavigator;
        private readonly IFeaturesDiscoverabilityHelper _featuresDiscoverabilityHelper;
        private readonly IEventAggregator _eventAggregator;
        private bool _isStrokeVisible;
        private bool _isBrushModeSelected;
        private bool _isMaskInverted;
        /// <summary>
        /// Static, so one value is shared by every filter view model: the id of the last filter
        /// whose enabled state was toggled through IsUseCommandExecute.
        /// </summary>
        private static uint _lastChangedFilterId;
        private ObservableCollection<BlendModeViewModel> _blendModeList;

        #endregion

        #region Commands

        private DelegateCommand _resetFilterCommand;
        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        public DelegateCommand ResetFilterCommand => _resetFilterCommand ?? (_resetFilterCommand = new DelegateCommand(ResetFilterCommandExecute));

        private DelegateCommand _fillMaskCommand;
        private readonly SubscriptionToken _adjustmentResetToken;
        public DelegateCommand RefineMaskCommand => _refineMaskCommand ?? (_refineMaskCommand = new DelegateCommand(RefineMaskCommandExecute));

        /// <summary>
        /// Fill is allowed whenever the filter is not unchangeable; UpdateMaskCommands does not
        /// refresh it.
        /// </summary>
        public override DelegateCommand FillMaskCommand => _fillMaskCommand ?? (_fillMaskCommand = new DelegateCommand(FillFilterMask, IsMaskCommandCanExecute));

        private DelegateCommand _invertMaskCommand;
        /// <summary>
        /// Invert, clear, copy and show share IsMaskActionCommandCanExecute, so they enable and
        /// disable together.
        /// </summary>
        public override DelegateCommand InvertMaskCommand => _invertMaskCommand ?? (_invertMaskCommand = new DelegateCommand(InvertFilterMask, IsMaskActionCommandCanExecute));

        private DelegateCommand _clearMaskCommand;
        public override DelegateCommand ClearMaskCommand => _clearMaskCommand ?? (_clearMaskCommand = new DelegateCommand(ClearFilterMask, IsMaskActionCommandCanExecute));

        private DelegateCommand _copyMaskCommand;
        public override DelegateCommand CopyMaskCommand => _copyMaskCommand ?? (_copyMaskCommand = new DelegateCommand(CopyFilterMask, IsMaskActionCommandCanExecute));

        private DelegateCommand _pasteMaskCommand;
        /// <summary>
        /// Whether paste can run is decided by the model's CanPasteMask; it is refreshed only by
        /// UpdatePasteMaskCommand.
        /// </summary>
        public override DelegateCommand PasteMaskCommand => _pasteMaskCommand ?? (_pasteMaskCommand = new DelegateCommand(PasteFilterMask, IsMaskPasteCommandCanExecute));

        private DelegateCommand _refineMaskCommand;
        private DelegateCommand<bool?> _showMaskCommand;
        public override DelegateCommand<bool?> ShowMaskCommand => _showMaskCommand ?? (_showMaskCommand = new DelegateCommand<bool?>(ShowMask, IsShowCommandCanExecute));

        private DelegateCommand<object> _previewBlendCommand;

        public DelegateCommand<object> PreviewBlendCommand => _previewBlendCommand ?? (_previewBlendCommand = new DelegateCommand<object>(PreviewBlendCommandExecute));

        #endregion

        public virtual void CheckElementsVisibility()
        {
        }

        /// <summary>
        /// Raised by RaisePanelUpdated at the end of UpdateFilter.
        /// </summary>
        public override event Action FilterValuesUpdated;

        protected BaseFilterViewModel(IInstrumentCollapser collapser,
            IFilterModel model,
            INavigationManager navigationManager,
            IMaskNavigator maskNavigator,
            ICommonSettings commonSettings,
            IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper)
            : base(collapser, model, commonSettings, featuresDiscoverabilityHelper)
        {
            _model = model;
            _navigationManager = navigationManager;
            _maskNavigator = maskNavigator;
            // The aggregator comes from the static event container, not from the constructor
            // parameters.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            // The token is kept so that Dispose can remove this subscription.
            _adjustmentResetToken = _eventAggregator.GetEvent<AdjustmentReset>().Subscribe(OnAdjustmentReset);
            _featuresDiscoverabilityHelper = featuresDiscoverabilityHelper;
        }

        public abstract FilterModel GetModel();

        /// <summary>
        /// Restoring defaults is the same as a reset: it calls the model's Reset.
        /// </summary>
        public override void SetDefaults() => ResetFilter();

        protected abstract void OnAdjustmentReset();

        protected virtual void UpdateHighlightStroke() => IsStrokeVisible = IsBrushModeSelected;

        /// <summary>
        /// Clears the reset flag, subscribes to mask navigation, selects the first tab and
        /// refreshes the mask commands, all before the base expand logic runs.
        /// </summary>
        protected override void StartExpand(bool isUserExpandFilter)
        {
            IsResetInProgress = false;
            // Paired with the unsubscribe in StartCollapse.
            _maskNavigator.NavigateToMaskMode += OnNavigateToMaskMode;
            CurrentTabIndex = 0;
            UpdatePasteMaskCommand();
            UpdateMaskCommands();

            base.StartExpand(isUserExpandFilter);
        }

        protected override void StartCollapse()
        {
            // Collapsing switches the model's mask visibility setting off and then publishes
            // SplitCompareEnabled as true.
            UpdateMaskVisibility();
            _maskNavigator.NavigateToMaskMode -= OnNavigateToMaskMode;
            _eventAggregator.GetEvent<SplitCompareEnabled>().Publish(true);
        }

        protected override void IsUseCommandExecute(bool? isDisableFilter)
        {
            var filterModel = GetModel();

            // A null argument, or a model whose CanEnableFilter is false, leaves the state
            // unchanged.
            if (isDisableFilter != null && filterModel.CanEnableFilter)
            {
                // The parameter means "disable", so true gives a disabled filter and false an
                // enabled one.
                var newIsFilterEnabledState = !isDisableFilter.Value;

                // The setter writes IsFilterEnabled on the model; UpdateEnabled is then also
                // called on the model with the same value.
                IsFilterEnabled = newIsFilterEnabledState;
                filterModel.UpdateEnabled(newIsFilterEnabledState);
                var filterDto = filterModel.GetDTO();
                // Uses id 0 when the model returns no DTO.
                var id = filterDto?.ID ?? default;
                SaveNewAnalyticsData(id, filterDto?.NameOriginal);
            }
        }

        private void OnNavigateToMaskMode(NavigationToViewEnum viewMode)
        {
            // Only when masking is visible: switches to tab index 2 and passes the requested view
            // to the mask navigator.
            if (IsMaskingVisible)
            {
                CurrentTabIndex = 2;
                _maskNavigator.SelectMaskTab(viewMode);
            }
        }

        /// <summary>
        /// Only the id is stored, in the shared static field.
        /// </summary>
        private void SaveNewAnalyticsData(uint id, string name) => _lastChangedFilterId = id;

        /// <summary>
        /// Re-raises notifications for every model-derived property so bindings read fresh values,
        /// then raises FilterValuesUpdated.
        /// </summary>
        public virtual void UpdateFilter()
        {
            RaisePropertyChanged(nameof(IsFilterEnabled));
            RaisePropertyChanged(nameof(IsAccessible));
            RaisePropertyChanged(nameof(IsFilterApplicable));
            RaisePropertyChanged(nameof(IsFilterChanged));
            RaisePropertyChanged(nameof(IsFilterEffectsChanged));
            RaisePropertyChanged(nameof(IsCollapsed));
            RaisePropertyChanged(nameof(IdLayout));

            RaisePanelUpdated();
        }

        protected virtual void OnFilterUpdated() => UpdateFilter();

        protected virtual void OnFilterModelChanged() { }

        /// <summary>
        /// Paste is refreshed separately by UpdatePasteMaskCommand, and fill is not refreshed here.
        /// </summary>
        protected void UpdateMaskCommands()
        {
            ShowMaskCommand.RaiseCanExecuteChanged();
            InvertMaskCommand.RaiseCanExecuteChanged();
            ClearMaskCommand.RaiseCanExecuteChanged();
            CopyMaskCommand.RaiseCanExecuteChanged();
        }

        private void UpdatePasteMaskCommand()
        {
            PasteMaskCommand.RaiseCanExecuteChanged();
        }

        protected void ResetFilter()
        {
            GetModel().Reset();
        }

        protected virtual void RefineMaskCommandExecute()
        {
            /* Method only for overriding. */
        }

        private void ResetFilterCommandExecute()
        {
            ResetFilter();
        }

        protected override void CheckoutCommandExecute()
        {
            // In the lite version the upgrade prompt is published in place of the shop checkout.
            if (IsFilterInLiteVersion)
            {
                _eventAggregator.GetEvent<ShowUpgrade>().Publish();
                return;
            }
            _eventAggregator.GetEvent<ShowExtensionsShopWithCheckout>().Publish(false);
        }

        protected override void DeleteCommandExecute()
        {
            // IsResetInProgress stays true for the whole delete. Between the model's Delete and
            // OnDeleted, the filter is set back to enabled. If any of these steps throws, the flag
            // stays true until the next StartExpand clears it.
            IsResetInProgress = true;
            GetModel().Delete();
            IsFilterEnabled = true;
            GetModel().OnDeleted();
            IsResetInProgress = false;
        }

        private void UpdateMaskVisibility()
        {
            // Turns the model's mask visibility setting off and notifies the view.
            GetModel().SetMaskVisibleSetting(false);
            RaisePropertyChanged(nameof(IsMaskVisible));
        }

        private void FillFilterMask()
        {
            PrepareFilterModel().FillFilterMask();
        }

        private void CopyFilterMask()
        {
            PrepareFilterModel().CopyFilterMask();
        }

        private void PasteFilterMask()
        {
            PrepareFilterModel().PasteFilterMask();
        }

        private void ShowMask(bool? isShowMask)
        {
            // A null argument does nothing.
            if (isShowMask != null)
            {
                PrepareFilterModel().ShowHideMask(isShowMask.Value);
                RaisePropertyChanged(nameof(IsMaskVisible));
            }
        }

        private void InvertFilterMask()
        {
            // The local flag is toggled only after the model inverts the mask, and both IsInverted
            // and IsNotInverted are notified.
            PrepareFilterModel().InvertFilterMask();
            _isMaskInverted = !_isMaskInverted;
            RaisePropertyChanged(nameof(IsInverted));
            RaisePropertyChanged(nameof(IsNotInverted));
        }

        private void ClearFilterMask()
        {
            PrepareFilterModel().ClearFilterMask();
        }

        private bool IsMaskCommandCanExecute()
        {
            return IsEnableMaskInFilter();
        }

        private bool IsMaskActionCommandCanExecute()
        {
            var filterModel = GetModel();
            // Requires the panel to be expanded, and also requires that the filter has changed
            // effects or that a mask already exists.
            return !IsCollapsed && (filterModel.IsFilterEffectsChanged() || filterModel.IsFilterMaskExist());
        }

        private bool IsShowCommandCanExecute(bool? isShowMask)
        {
            return IsMaskActionCommandCanExecute();
        }

        private bool IsMaskPasteCommandCanExecute()
        {
            return GetModel().CanPasteMask();
        }

        private bool IsEnableMaskInFilter()
        {
            return !IsFilterUnchangeable;
        }

        private FilterModel PrepareFilterModel()
        {
            var filterModel = GetModel();
            // Navigation happens only when the current module is not a mask mode; the model is
            // returned in either case, so the mask call follows immediately.
            if (!MaskModesManager.Instance.IsMaskMode(_navigationManager.GetCurrentModule()))
            {
                _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.BrushMaskingView);
            }
            return filterModel;
        }

        private void PreviewBlendCommandExecute(object item)
        {
        }

        private void RaisePanelUpdated()
        {
            // FilterValuesUpdated fires only when a model was supplied.
            if (_model != null)
            {
                FilterValuesUpdated?.Invoke();
            }
        }
    
        /// <summary>
        /// Removes the AdjustmentReset subscription and disposes the model; it does not unsubscribe
        /// from the mask navigator, which StartCollapse handles.
        /// </summary>
        public virtual void Dispose()
        {
            _eventAggregator.GetEvent<AdjustmentReset>().Unsubscribe(_adjustmentResetToken);
            _model?.Dispose();
        }
    }

    /// <summary>
    /// List item for one blend mode. It holds the mode, a display name and an underline flag, and
    /// each setter raises a change notification.
    /// </summary>
    public class BlendModeViewModel : ObservableItem
    {
        private MiplBlendMode _blendMode;
        private string _name;
        private bool _isUnderlined;

        public BlendModeViewModel(MiplBlendMode blendMode)
        {
            BlendMode = blendMode;
            // The display name is the enum member's name, for example "Screen".
            Name = BlendMode.ToString();
            IsUnderlined = GetBlendModeIsUnderlined(BlendMode);
        }

        public MiplBlendMode BlendMode
        {
            get => _blendMode;
            set
            {
                _blendMode = value;
                RaisePropertyChanged(nameof(BlendMode));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public bool IsUnderlined
        {
            get => _isUnderlined;
            set
            {
                _isUnderlined = value;
                RaisePropertyChanged(nameof(IsUnderlined));
            }
        }

        /// <summary>
        /// Returns Name so that the item shows its mode name wherever it is turned into text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        private static bool GetBlendModeIsUnderlined(MiplBlendMode blendMode)
        {
            // Exactly four modes are underlined: ColorBurn, Screen, HardLight and Subtract. For
            // example, Screen gives true and any other mode gives false.
            switch (blendMode)
            {
                case MiplBlendMode.ColorBurn:
                case MiplBlendMode.Screen:
                case MiplBlendMode.HardLight:
                case MiplBlendMode.Subtract:
                    return true;
                default:
                    return false;
            }
        }
    }
}
