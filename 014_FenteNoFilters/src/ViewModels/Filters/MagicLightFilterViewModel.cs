/*
 * Switches the magic light filter between its masking screen and brush settings, driven by the
 * Amount effect. Once expansion finishes, it subscribes to several sources: view changes, tab
 * changes, filter updates, Amount changes and the masking tab unloading. It removes each of these
 * in `FinishCollapseAsync`, so the two lists must stay in step. Filter updates, Amount changes and
 * the masking tab unloading all re-run `EnableMasking`. Any change of the right-panel view or of
 * the tools/filters tab collapses the filter. Deleting the filter returns navigation to the
 * masking mode.
 */
using System.Threading.Tasks;
using FenteNo.Filters.Models;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Common.Extensions;
using Common.Settings;
using Common.UI.ViewModels.BrushSettings;
using Prism.Events;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;
using Common.Infrastructure.Events.FiltersCommandEvents;

namespace FenteNo.Filters.ViewModels.Filters;

public class MagicLightFilterViewModel : FilterViewModel
{
    private readonly FilterModel _filterModel;
    private readonly IRightPanelStateReporter _rightPanelStateReporter;
    private readonly IToolsFiltersTabStateNotifier _toolsFiltersTabStateNotifier;
    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// Looked up by the name "Amount". Its `IsValueChanged` flag chooses between showing the mask
    /// and returning to brush settings in `EnableMasking`.
    /// </summary>
    private readonly EffectModel _amountEffect;
    private readonly INavigationManager _navigationManager;

    /// <summary>
    /// Holds the `FilterMaskingTabUnloaded` subscription between `ExpandFinished` and
    /// `FinishCollapseAsync`.
    /// </summary>
    private SubscriptionToken _maskingTabSubscriptionToken;

    public MagicLightFilterViewModel(
        FilterModel filterModel, 
        string parentPanelName,
        PaintBrushSettingsViewModel settingsViewModel, 
        RadialSettingsViewModel radialSettingsViewModel,
        INavigationManager navigationManager, 
        IInstrumentCollapser collapser,
        BaseBrushSettingsViewModel linearSettingsViewModel, 
        BaseBrushSettingsViewModel horizonSettingsViewModel,
        IMaskNavigator maskNavigator,
        ICommonSettings commonSettings,
        IRightPanelStateReporter rightPanelStateReporter,
        IToolsFiltersTabStateNotifier toolsFiltersTabStateNotifier,
        IEventAggregator eventAggregator,
        IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper) : base(
        filterModel,
        parentPanelName,
        settingsViewModel,
        radialSettingsViewModel, 
        navigationManager,
        collapser,
        linearSettingsViewModel,
        horizonSettingsViewModel,
        maskNavigator,
        commonSettings,
        featuresDiscoverabilityHelper)
    {
        _filterModel = filterModel;
        _rightPanelStateReporter = rightPanelStateReporter;
        _toolsFiltersTabStateNotifier = toolsFiltersTabStateNotifier;
        _eventAggregator = eventAggregator;
        _navigationManager = navigationManager;
        _amountEffect = _filterModel.GetEffect("Amount");
    }

    protected override void ExpandFinished()
    {
        base.ExpandFinished();
        // Called before the handlers are attached, so the first check runs once on expansion
        // without being triggered by an event.
        EnableMasking();
        _rightPanelStateReporter.CurrentViewChanged += OnCurrentViewChanged;
        _toolsFiltersTabStateNotifier.TabChanged += OnCurrentTabChanged;
        _filterModel.FilterUpdated += OnFilterUpdated;
        _amountEffect.ValueChanged += OnEffectValueChanged;
        _maskingTabSubscriptionToken =
            _eventAggregator.GetEvent<FilterMaskingTabUnloaded>().Subscribe(OnMaskingUnloaded);
    }

    protected override Task FinishCollapseAsync()
    {
        _rightPanelStateReporter.CurrentViewChanged -= OnCurrentViewChanged;
        _toolsFiltersTabStateNotifier.TabChanged -= OnCurrentTabChanged;
        _eventAggregator.GetEvent<FilterMaskingTabUnloaded>().Unsubscribe(_maskingTabSubscriptionToken);
        _filterModel.FilterUpdated -= OnFilterUpdated;
        _amountEffect.ValueChanged -= OnEffectValueChanged;

        return base.FinishCollapseAsync();
    }

    /// <summary>
    /// Does nothing while collapsed or resetting. When Amount reports a change and the current
    /// module is masking mode or brush settings, it enables base masking and shows the mask. When
    /// Amount reports no change and neither of those modules is current, it acts only if the model
    /// has a non-empty `EditId`. In that case it navigates to brush settings and hides the mask.
    /// </summary>
    protected override void EnableMasking()
    {
        if (!IsCollapsed && !IsResetInProgress)
        {
            if (_amountEffect.IsValueChanged)
            {
                if (_navigationManager.IsCurrentModule(NavigationToViewEnum.MaskingMode) ||
                    _navigationManager.IsCurrentModule(NavigationToViewEnum.BrushSettings))
                {
                    base.EnableMasking();
                    _filterModel.ShowHideMask(true);
                }
            }
            else
            {
                if (!_navigationManager.IsCurrentModule(NavigationToViewEnum.MaskingMode) &&
                    !_navigationManager.IsCurrentModule(NavigationToViewEnum.BrushSettings) &&
                    !string.IsNullOrEmpty(_filterModel.EditId))
                {
                    _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.BrushSettings);
                    _filterModel.ShowHideMask(false);
                }
            }
        }
    }

    /// <summary>
    /// An `async void` override: the base delete runs first, then navigation to masking mode is
    /// awaited. Exceptions after the await are not returned to the caller.
    /// </summary>
    protected override async void DeleteCommandExecute()
    {
        base.DeleteCommandExecute();
        await _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.MaskingMode);
    }

    /// <summary>
    /// Any change of the right-panel view collapses the filter. The task is not awaited; it is
    /// passed to `DontAwaitLogError`.
    /// </summary>
    private void OnCurrentViewChanged(IView view)
    {
        CollapseAsync().DontAwaitLogError();
    }

    private void OnCurrentTabChanged()
    {
        CollapseAsync().DontAwaitLogError();
    }

    private void OnEffectValueChanged()
    {
        EnableMasking();
    }

    private void OnFilterUpdated()
    {
        EnableMasking();
    }

    /// <summary>
    /// When the masking tab unloads, the masking check runs again so the mask state matches the
    /// screen now shown.
    /// </summary>
    private void OnMaskingUnloaded()
    {
        EnableMasking();
    }
}
