/*
 * Ties the quick-compare control and the changed-state flag to the model's animation state. Both
 * properties read `_filterModel.IsAnimationEnabled`. The model's `AnimationStateChanged` event
 * makes the view re-read them. While the animation runs, the filter reports no change and the
 * quick-compare control is hidden.
 */
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Settings;
using Common.UI.ViewModels.BrushSettings;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Filters;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;

namespace FenteNo.Filters.ViewModels.Filters;

public class DeblurAIFilterViewModel : FilterViewModel
{
    private readonly DeblurAIFilterModel _filterModel;

    /// <summary>
    /// Both conditions must hold. An edited filter still reports unchanged while the animation is
    /// enabled, so a change is only indicated once the animation ends.
    /// </summary>
    public override bool IsFilterChanged => GetModel().IsFilterChanged() && !_filterModel.IsAnimationEnabled;

    public override bool IsQuickCompareVisible => !_filterModel.IsAnimationEnabled;

    public DeblurAIFilterViewModel(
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
        // The cast throws if a different model type is passed in, so this view model only works
        // with a `DeblurAIFilterModel`.
        _filterModel = (DeblurAIFilterModel)filterModel;
        _filterModel.AnimationStateChanged += OnAnimationStateChanged;
    }

    /// <summary>
    /// Both computed properties depend on the animation flag, so they are raised together whenever
    /// the model reports a state change.
    /// </summary>
    private void OnAnimationStateChanged()
    {
        RaisePropertyChanged(nameof(IsFilterChanged));
        RaisePropertyChanged(nameof(IsQuickCompareVisible));
    }
}
