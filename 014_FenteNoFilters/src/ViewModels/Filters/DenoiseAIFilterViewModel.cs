/*
 * Shows an ISO-based advice line for the denoise filter, on top of the RAW-aware behaviour of its
 * base. The constructor inserts a recommendation item at the top of the item list. It then
 * refreshes that item's text whenever the model reports a composer or current-layer change. The
 * advice level is derived from the model's image ISO and translated before display. As in the
 * deblur filter, the changed-state and quick-compare properties are suppressed while
 * `IsAnimationEnable` is set. They are re-raised when the animation state changes.
 */
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Localizer.Helpers;
using Common.Settings;
using Common.UI.ViewModels.BrushSettings;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Filters;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;

namespace FenteNo.Filters.ViewModels.Filters;

public class DenoiseAIFilterViewModel : RAWFilterViewModel
{
    private readonly DenoiseAIFilterModel _filterModel;
    private readonly FilterRecommendationViewModel _recommendationViewModel;

    /// <summary>
    /// The `{0}` placeholder is filled by the view with the level word. Both the template and the
    /// level are passed through `Translate` separately.
    /// </summary>
    private const string RecommendationText = "Advice: use the {0} adjustment for this image";
    private const string Low = "Low";
    private const string Middle = "Middle";
    private const string High = "High";

    public override bool IsFilterChanged => GetModel().IsFilterChanged() && !_filterModel.IsAnimationEnable;

    public override bool IsQuickCompareVisible => !_filterModel.IsAnimationEnable;

    public DenoiseAIFilterViewModel(
        FilterModel filterModel,
        string parentPanelName,
        PaintBrushSettingsViewModel settingsViewModel,
        RadialSettingsViewModel radialSettingsViewModel,
        INavigationManager navigationManager,
        IInstrumentCollapser collapser,
        BaseBrushSettingsViewModel linearSettingsViewModel,
        BaseBrushSettingsViewModel horizonSettingsViewModel,
        IToolsFiltersTabStateNotifier tabStateNotifier,
        IMaskNavigator maskNavigator,
        ICommonSettings commonSettings,
        IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper) : 
        base(
            filterModel,
            parentPanelName,
            settingsViewModel, 
            radialSettingsViewModel,
            navigationManager,
            collapser,
            linearSettingsViewModel, 
            horizonSettingsViewModel, 
            tabStateNotifier,
            maskNavigator,
            commonSettings,
            featuresDiscoverabilityHelper)
    {
        _filterModel = (DenoiseAIFilterModel)filterModel;
        // A new composer or layer can carry a different image ISO, so the advice is recomputed on
        // either event.
        _filterModel.ComposerChanged += (s, e) => ChangeRecommendation();
        _filterModel.CurrentLayerChanged += (s, e) => ChangeRecommendation();
        _filterModel.AnimationStateChanged += OnAnimationStateChanged;
        _recommendationViewModel = new FilterRecommendationViewModel(RecommendationText.Translate(), GetRecommendation().Translate());
        // Inserting at index 0 keeps the advice above every effect item the base class already
        // placed in `Items`.
        Items.Insert(0, _recommendationViewModel);
    }

    private void ChangeRecommendation()
    {
        _recommendationViewModel.Recommendation = GetRecommendation().Translate();
    }

    private void OnAnimationStateChanged()
    {
        RaisePropertyChanged(nameof(IsFilterChanged));
        RaisePropertyChanged(nameof(IsQuickCompareVisible));
    }

    /// <summary>
    /// Maps ISO to a level: above 0 and below 1600 gives Low, 6400 or more gives High, and
    /// everything else gives Middle. For example, ISO 800 gives Low, 3200 gives Middle and 12800
    /// gives High. An ISO of 0 or less, such as an unknown value, falls back to Middle.
    /// </summary>
    private string GetRecommendation()
    {
        var isoSetting = Middle;
        var iso = _filterModel.ImageISO;
        if (iso > 0 && iso < 1600)
        {
            isoSetting = Low;
        }
        if (iso >= 6400)
        {
            isoSetting = High;
        }
        return isoSetting;
    }
}
