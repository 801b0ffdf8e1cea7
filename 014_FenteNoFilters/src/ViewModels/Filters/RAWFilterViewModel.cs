/*
 * Base view model for filters whose items are split into raw-only and general ones. When the model
 * raises `HeaderChanged`, it caches the raw-mode flag from `GetIsRawMode()` and raises
 * `IsIndicateRawMode`. It then reapplies item visibility. In non-raw mode, raw items are hidden,
 * together with a margin item that directly follows a raw item. In raw mode, raw and margin items
 * are shown. A general effect is hidden when a raw slider with the same caption exists or any
 * triple button is present. Subclasses can override `SetFilterItemsVisibility` to reach deeper
 * item levels.
 */
using System.Collections.Generic;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Filters;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.ViewModels.BaseEffects;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Common.Extensions;
using Common.Settings;
using Common.UI.ViewModels.BrushSettings;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;

namespace FenteNo.Filters.ViewModels.Filters;

public class RAWFilterViewModel : FilterViewModel
{
    private readonly RAWFilterModel _filterModel;
    /// <summary>
    /// Cached from the model on each header change. It selects which visibility pass
    /// `SetSubItemsVisibility` runs.
    /// </summary>
    private bool _isRawEdit;

    public override bool IsIndicateRawMode => _isRawEdit;

    public RAWFilterViewModel(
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
        base(filterModel,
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
        _filterModel = (RAWFilterModel)filterModel;
        _filterModel.HeaderChanged += OnHeaderChanged;
    }

    private void OnHeaderChanged()
    {
        _isRawEdit = _filterModel.GetIsRawMode();
        RaisePropertyChanged(nameof(IsIndicateRawMode));
        SetFilterItemsVisibility();
    }

    public override void CheckElementsVisibility()
    {
        // Visibility checks are handled by the base `OnFilterUpdated` rather than by the
        // raw/non-raw passes here.
        OnFilterUpdated();
    }

    protected virtual void SetFilterItemsVisibility()
    {
        // Works on a copy of `Items`, so the visibility pass walks a separate list from the
        // collection itself.
        SetSubItemsVisibility(new List<IFilterItem>(Items));
    }

    protected override void StartExpand(bool isUserExpandFilter)
    {
        base.StartExpand(isUserExpandFilter);
        // Raised after the base expand so bindings re-read `IsMaskingVisible` once expansion has
        // started.
        RaisePropertyChanged(nameof(IsMaskingVisible));
    }

    protected virtual void SetFilterItemVisibility(IFilterItem filterItem)
    {
        filterItem.CheckVisibilityElements();
    }

    protected void SetSubItemsVisibility(List<IFilterItem> subItems)
    {
        if (_isRawEdit)
        {
            SetSubItemsVisibilityForRaw(subItems);
            return;
        }

        SetSubItemsVisibilityForNonRaw(subItems);
    }

    /// <summary>
    /// Walks the items in order, and `prevIsRaw` remembers whether the previous item was raw. For
    /// example, [raw slider, margin, slider] becomes hidden, hidden, shown. A margin that follows a
    /// non-raw item stays visible.
    /// </summary>
    private void SetSubItemsVisibilityForNonRaw(List<IFilterItem> subItems)
    {
        bool prevIsRaw = false;
        foreach (var item in subItems)
        {
            item.CheckVisibilityElements();
            if (item.IsRaw)
            {
                item.SetIsVisible(false);
                prevIsRaw = true;
            }
            else
            {
                if(prevIsRaw && item is MarginItemViewModel)
                {
                    item.SetIsVisible(false);
                }
                else
                {
                    item.SetIsVisible(true);
                }
                prevIsRaw = false; 
            }
        }
    }

    private void SetSubItemsVisibilityForRaw(List<IFilterItem> subItems)
    {
        foreach (var item in subItems)
        {
            item.CheckVisibilityElements();
            if (item.IsRaw)
            {
                item.SetIsVisible(true);
                continue;
            }

            if (item is MarginItemViewModel)
            {
                item.SetIsVisible(true);
                continue;
            }

            // A non-raw effect is hidden if the list holds a raw `SliderViewModel` with the same
            // caption, or any `TripleButtonViewModel` at all. An item matching its own caption
            // never sets `show`, since it is not raw at this point. Items of any other type keep
            // their current visibility.
            if (item is BaseEffectViewModel effectItem)
            {
                bool show = false;
                foreach (var subItem in subItems)
                {
                    if (subItem is SliderViewModel settingsItem && settingsItem.Caption == effectItem.Caption)
                    {
                        if (settingsItem.IsRaw)
                        {
                            show = true;
                        }
                    }

                    if (subItem is TripleButtonViewModel)
                    {
                        show = true;
                    }
                }
                item.SetIsVisible(!show);
            }
        }
    }
}
