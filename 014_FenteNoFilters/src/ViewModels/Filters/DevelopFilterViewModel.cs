/*
 * Extends the RAW filter view model so that visibility rules reach nested sub-items and a camera
 * profile item. It applies the raw or non-raw rules from the base class both to the top-level
 * items and to each item's own sub-items. A camera profile loader item, if present, is shown
 * according to whether the filter itself is raw.
 */
using System.Linq;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Settings;
using Common.UI.ViewModels.BrushSettings;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Filters;
using FenteNo.Filters.ViewModels.BaseEffects;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;

namespace FenteNo.Filters.ViewModels.Filters;

public class DevelopFilterViewModel : RAWFilterViewModel
{
    private readonly RAWFilterModel _filterModel;

    public DevelopFilterViewModel(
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
        // Kept as `RAWFilterModel` so `IsFilterRaw` is available. The cast throws on any other
        // model type.
        _filterModel = (RAWFilterModel)filterModel;
    }

    protected override void SetFilterItemVisibility(IFilterItem filterItem)
    {
        filterItem.CheckVisibilityElements();
    }

    /// <summary>
    /// Order of passes: the camera profile first, then the raw/non-raw rules on a copy of the
    /// top-level items, then a pass per item that refreshes its own elements and applies the same
    /// rules to its sub-items.
    /// </summary>
    protected override void SetFilterItemsVisibility()
    {
        SetCameraProfileVisibility();
        SetSubItemsVisibility(Items.ToList());
        foreach (var item in Items)
        {
            item.CheckVisibilityElements();
            SetSubItemsVisibility(item.GetSubItems());
        }
    }

    /// <summary>
    /// Finds the first `ProfileLoaderViewModel`, if any. When none exists, the null-conditional
    /// call does nothing.
    /// </summary>
    private void SetCameraProfileVisibility()
    {
        var profile = Items.FirstOrDefault(item => item is ProfileLoaderViewModel);
        profile?.SetIsVisible(_filterModel.IsFilterRaw);
    }
}
