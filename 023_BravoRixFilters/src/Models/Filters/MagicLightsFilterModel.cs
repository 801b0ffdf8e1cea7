/*
 * Magic lights brush filter with two brush tabs. The adjustments tab uses _magicLightSettings and
 * the mask tab uses _magicLightMaskingSettings, and NavigateToAdjustments and NavigateToMask swap
 * the matching one into Settings. Both tabs share one brush settings view model, so each switch
 * saves a clone of the outgoing tab's selected preset and restores the other tab's preset.
 * Expanding opens a local brush history and subscribes to brush mode and mouse events. Collapsing
 * unsubscribes, and finishing the collapse closes the history. The mask item is enabled only while
 * the Amount effect counts as changed.
 */
using Common.Brush.ViewModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.Instruments.Settings;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using CyraTo;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.BaseEffects;

namespace BravoRix.Filters.Models.Filters;

public class MagicLightsFilterModel : FilterModel
{
    private readonly IImageComposerStorage? _imageComposerStorage;
    private readonly MagicLightMaskFilterItemViewModel? _maskSettings;
    private readonly EffectModel _intensify;
    /// <summary>
    /// Brush settings for the adjustments tab, created as bokeh brush settings.
    /// </summary>
    private readonly InstrumentBrushSettings _magicLightSettings = new BokehBrushSettings();
    /// <summary>
    /// Brush settings used while the mask tab is active.
    /// </summary>
    private readonly InstrumentBrushSettings _magicLightMaskingSettings = new();
    private readonly IBrushStateReporter _brushStateReporter;
    private readonly IBrushHistoryManager _brushHistoryManager;
    private readonly INavigationManager _navigationManager;
    /// <summary>
    /// Preset saved for whichever tab is not active. It is cloned so that later changes to the
    /// shared selection leave the saved copy untouched.
    /// </summary>
    private BrushPresetViewModel? _adjustmentSelectedOption;
    private BrushPresetViewModel? _maskingSelectedOption;

    public MagicLightsFilterModel(IFilterDTO filter,
        IEffectsFactory? effectsFactory,
        IEditsManager editsManager,
        IMaskManager maskManager,
        IImageComposerStorage? imageComposerStorage,
        IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider,
        PaintBrushSettingsViewModel brushSettingsViewModel,
        IBrushStateReporter brushStateReporter,
        IBrushHistoryManager brushHistoryManager,
        INavigationManager navigationManager) : base(filter, effectsFactory, editsManager, maskManager,
        filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
        _imageComposerStorage = imageComposerStorage;
        _brushStateReporter = brushStateReporter;
        _maskSettings = new MagicLightMaskFilterItemViewModel(brushSettingsViewModel);
        _brushHistoryManager = brushHistoryManager;
        _navigationManager = navigationManager;
        // Holds the "Amount" effect, which is the same name UpdateEffect checks.
        _intensify = GetEffect("Amount");
    }

    public override void StartExpand()
    {
        _brushStateReporter.MouseEnter += OnBrushMouseEnter;
        _brushStateReporter.MouseLeave += OnBrushMouseLeave;

        // The mask item and the shared brush view model are aligned with the current brush mode
        // before the mode events are subscribed.
        _maskSettings!.SetCurrentBrushMode(BrushSettings.SelectedBrushMode);
        _maskSettings.BrushSettingsViewModel.UpdateSelectedOption(BrushSettings.SelectedBrushMode);

        _magicLightSettings.BrushModeChanged += OnBrushModeChanged;
        _magicLightMaskingSettings.BrushModeChanged += OnBrushModeChanged;

        // The local history opens with no edit callback and no label.
        _brushHistoryManager.StartLocalHistory(_imageComposerStorage!.CurrentImageComposer, null, null);

        // Each expansion resets the remembered mask preset to the default option, so the mask tab
        // starts from the default after every re-expand.
        _maskingSelectedOption = _maskSettings!.BrushSettingsViewModel.GetDefaultSelectedOption();

        base.StartExpand();
    }

    public override void OnDeleted()
    {
        // The reset went into the open local history, so the strokes and the reset become one
        // image history step; the local history is reopened while the panel stays expanded.
        _brushHistoryManager.FinishLocalHistory();
        // The history is reopened only while the panel is still expanded. Otherwise
        // OnFinishedCollapse is left to close the history.
        if (IsFilterExpand)
        {
            _brushHistoryManager.StartLocalHistory(_imageComposerStorage!.CurrentImageComposer, null, null);
        }

        base.OnDeleted();
    }

    public override void StartCollapse()
    {
        base.StartCollapse();

        _magicLightSettings.BrushModeChanged -= OnBrushModeChanged;
        _magicLightMaskingSettings.BrushModeChanged -= OnBrushModeChanged;

        _brushStateReporter.MouseEnter -= OnBrushMouseEnter;
        _brushStateReporter.MouseLeave -= OnBrushMouseLeave;
    }

    public override void OnFinishedCollapse()
    {
        _brushHistoryManager.FinishLocalHistory();
    }

    public override List<IFilterItem> GetFilterItems()
    {
        var filterItems = base.GetFilterItems();

        // The mask item goes first and a margin second, ahead of all base items.
        filterItems.Insert(0, _maskSettings!);
        filterItems.Insert(1, new MarginItemViewModel(MarginItemsEnum.TwoTextureFilterParameters));

        return filterItems;
    }

    protected override void SetDTO(IFilterDTO filter)
    {
        base.SetDTO(filter);

        // After a new DTO, the mask controls are enabled only if Amount counts as changed.
        _maskSettings!.IsEnabled = _intensify.IsValueChanged;
    }

    public override void UpdateEffect(IEffectDTO effect)
    {
        base.UpdateEffect(effect);

        if (effect.ParamName == "Amount")
        {
            // Only updates to Amount toggle the mask item. Other effects leave it as it was.
            _maskSettings!.IsEnabled = effect.IsEffectChanged();
        }
    }

    private void OnBrushModeChanged(BrushModeEnum mode)
    {
        _maskSettings!.SetCurrentBrushMode(mode);
    }

    private void OnBrushMouseLeave()
    {
        // On the mask tab, mouse enter and leave do not toggle the mask, so its visibility stays
        // as it is.
        if (!_maskSettings!.BrushSettingsViewModel.IsMaskTab)
        {
            ShowHideMask(false);
        }
    }

    private void OnBrushMouseEnter()
    {
        if (!_maskSettings!.BrushSettingsViewModel.IsMaskTab)
        {
            ShowHideMask(true);
        }
    }

    public override void NavigateToMask()
    {
        _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Details_Adjustments);

        // The masking settings are swapped in before the adjustment preset is saved and the mask
        // preset is selected.
        Settings = _magicLightMaskingSettings;

        _maskSettings!.BrushSettingsViewModel.IsMaskTab = true;

        _adjustmentSelectedOption = GetSelectedOption();
        // The null-forgiving operator relies on StartExpand having set the mask preset earlier.
        _maskSettings.BrushSettingsViewModel.SetSelectedOption(_maskingSelectedOption!);

        base.NavigateToMask();
    }

    public override void NavigateToAdjustments(int previousFilterTabIndex, int filterTabIndex)
    {
        _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Details_Adjustments);

        Settings = _magicLightSettings;

        // Presets are swapped only when leaving the mask tab. A move between two adjustment tabs
        // keeps the current selection. Example: adjustments → mask → adjustments saves the
        // adjustment preset, selects the mask preset, then saves the mask preset and restores the
        // adjustment one.
        if (_maskSettings!.BrushSettingsViewModel.IsMaskTab)
        {
            _maskingSelectedOption = GetSelectedOption();

            _maskSettings.BrushSettingsViewModel.IsMaskTab = false;

            // Stays null if the mask tab was entered with no selected option. In that case the
            // shared selection is left as the mask tab's.
            if (_adjustmentSelectedOption != null)
            {
                _maskSettings.BrushSettingsViewModel.SetSelectedOption(_adjustmentSelectedOption);
            }
        }

        base.NavigateToAdjustments(previousFilterTabIndex, filterTabIndex);
    }

    private BrushPresetViewModel? GetSelectedOption()
    {
        // Returns null when nothing is selected or when the clone is not a BrushPresetViewModel.
        return _maskSettings!.BrushSettingsViewModel.SelectedOption?.Clone() as BrushPresetViewModel;
    }
}
