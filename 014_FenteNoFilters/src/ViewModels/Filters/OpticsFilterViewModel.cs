/*
 * Shows four items of the optics filter only when the current layer is raw: the auto lens
 * correction and chromatic aberration items, plus the margin item directly after each. The items
 * are looked up by parameter name and cached on first use. A margin item is taken only if the
 * entry right after its item is a `MarginItemViewModel`. Visibility is reapplied when the filter
 * model changes and when the filter panel is opened. Both paths do nothing while the parent panel
 * is hidden.
 */
using System.Linq;
using FenteNo.Filters.Models;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.ViewModels.BaseEffects;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Settings;
using Common.UI.ViewModels.BrushSettings;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;

namespace FenteNo.Filters.ViewModels.Filters;

public class OpticsFilterViewModel : FilterViewModel
{
    /// <summary>
    /// Matched against each item's `GetParamName()` to find the raw-only rows.
    /// </summary>
    private const string _autoLensCorrectionParamName = "AutoLensCorrectionOn";
    private const string _chromaticAberrationOnParamName = "ChromaticAberrationOn";
    private IFilterItem _autoLensCorrectionItem;
    private IFilterItem _autoLensCorrectionMarginItem;
    private IFilterItem _chromaticAberrationOnItem;
    private IFilterItem _chromaticAberrationOnMarginItem;
    private readonly FilterModel _filterModel;

    public OpticsFilterViewModel(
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
        _filterModel = filterModel;
    }

    protected override void OnFilterModelChanged()
    {
        SetItemsVisibility();
    }

    private void SetItemsVisibility()
    {
        // Skipped while the parent panel is hidden. `NavigateToFilterPanel` calls this again after
        // the panel opens, so the state catches up then.
        if (IsParentPanelVisible)
        {
            InitElements();
            _autoLensCorrectionItem?.SetIsVisible(_filterModel.IsLayerRaw);
            _chromaticAberrationOnItem?.SetIsVisible(_filterModel.IsLayerRaw);
            _autoLensCorrectionMarginItem?.SetIsVisible(_filterModel.IsLayerRaw);
            _chromaticAberrationOnMarginItem?.SetIsVisible(_filterModel.IsLayerRaw);
        }
    }

    public override void NavigateToFilterPanel()
    {
        base.NavigateToFilterPanel();
        SetItemsVisibility();
    }

    /// <summary>
    /// The lookup is repeated while either main item is still null, so a failed lookup is retried
    /// on the next call. Once both are found, the cached references, margins included, are reused.
    /// </summary>
    private void InitElements()
    {
        if (_autoLensCorrectionItem is null || _chromaticAberrationOnItem is null)
        {
            _autoLensCorrectionItem = Items?.FirstOrDefault(x => x?.GetParamName() == _autoLensCorrectionParamName);
            _chromaticAberrationOnItem = Items?.FirstOrDefault(x => x?.GetParamName() == _chromaticAberrationOnParamName);
            _autoLensCorrectionMarginItem = GetMarginElement(_autoLensCorrectionItem);
            _chromaticAberrationOnMarginItem = GetMarginElement(_chromaticAberrationOnItem);
        }
    }

    /// <summary>
    /// Returns the next entry only if it is a margin item. If the item is at index 3 of five items,
    /// `Items[4]` is checked. If the item is missing, `IndexOf` gives -1, so the index becomes 0
    /// and is rejected. If the item is last, the index equals `Count` and null is returned.
    /// </summary>
    private IFilterItem GetMarginElement(IFilterItem item)
    {
        IFilterItem result = null;
        if (item != null)
        {
            var index = Items.IndexOf(item) + 1;
            result = index > 0 && index < Items.Count ? Items[index] : null;
            if (result is not MarginItemViewModel)
            {
                result = null;
            }
        }
        return result;
    }
}
