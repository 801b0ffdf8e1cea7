/*
 * Watercolor filter model that adds brush-driven mask settings and a local brush history to a
 * conditionally enabled filter. The mask settings are enabled only while the Amount effect reports
 * a change, and both SetDTO and UpdateEffect keep this in step. Expanding the panel subscribes to
 * brush hover events, syncs the brush mode and opens a local history on the current image
 * composer. Collapsing removes the hover handlers, and finishing the collapse closes the history.
 * GetFilterItems puts the single mask settings instance at the top of the first expandable item.
 */
using Common.Brush.ViewModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.Instruments.Settings;
using Common.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Filters;
using Common.Settings.Interfaces;
using CyraTo;
using Prism.Events;
using FenteNo.Filters;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.ViewModels.BaseEffects;
using System.Collections.Generic;
using System.Linq;
using FenteNo.Filters.ViewModels.Sliders;

namespace BravoRix.Filters.Models.Filters;

public class WaterColorFilterModel : ConditionalEnabledFilterModel
{
    private readonly IBrushStateReporter _brushStateReporter;
    private readonly WaterColorMaskFilterItemViewModel _maskSettings;
    private readonly IImageComposerStorage _composerStorage;
    /// <summary>
    /// Fetched once in the constructor. SetDTO reads its IsValueChanged to decide whether the mask
    /// settings are enabled.
    /// </summary>
    private readonly EffectModel _amount;
    private readonly IBrushHistoryManager _brushHistoryManager;
    /// <summary>
    /// Starts as bokeh brush settings. The constructor subscribes to its BrushModeChanged so the
    /// mask settings follow the brush mode.
    /// </summary>
    protected override InstrumentBrushSettings Settings { get; set; } = new BokehBrushSettings();

    public override bool IsMaskingEnabled => false;

    public override bool AllowsSplitCompare => false;

    public WaterColorFilterModel(IFilterDTO filter, IEffectsFactory effectsFactory,
        IImageComposerStorage composerStorage, PaintBrushSettingsViewModel brushSettingsViewModel,
        IDispatcher dispatcher, IBrushStateReporter brushStateReporter, IEditsManager editsManager,
        IMaskManager maskManager, IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IEventAggregator eventAggregator, IBrushHistoryManager brushHistoryManager,
        IDescriptionInfoProvider descriptionInfoProvider)
        : base(filter, effectsFactory, composerStorage, dispatcher, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
        _brushStateReporter = brushStateReporter;
        _composerStorage = composerStorage;

        // One mask settings instance lives for the whole model and is reused by every
        // GetFilterItems call.
        _maskSettings = new WaterColorMaskFilterItemViewModel(brushSettingsViewModel);
        _amount = GetEffect("Amount");

        _brushHistoryManager = brushHistoryManager;
        Settings.BrushModeChanged += OnBrushModeChanged;
    }

    protected override void SetDTO(IFilterDTO filter)
    {
        base.SetDTO(filter);

        // Example: with Amount unchanged, the mask settings stay disabled after a new DTO is
        // applied.
        _maskSettings.IsEnabled = _amount.IsValueChanged;
    }

    public override void UpdateEffect(IEffectDTO effect)
    {
        base.UpdateEffect(effect);
        // Only the Amount effect decides whether the mask settings are enabled; every other effect
        // just goes through the base update.
        if (effect.ParamName == "Amount")
        {
            _maskSettings.IsEnabled = effect.IsEffectChanged();
        }
    }

    public override void StartExpand()
    {
        _brushStateReporter.MouseEnter += OnBrushMouseEnter;
        _brushStateReporter.MouseLeave += OnBrushMouseLeave;

        // Brings the mask settings and the brush options in line with the selected brush mode
        // before the panel opens.
        _maskSettings.SetCurrentBrushMode(BrushSettings.SelectedBrushMode);
        _maskSettings.BrushSettingsViewModel.UpdateSelectedOption(BrushSettings.SelectedBrushMode);

        // The local history opens before the base expand runs, so strokes made while expanded
        // collect in it until OnFinishedCollapse closes it.
        _brushHistoryManager.StartLocalHistory(_composerStorage.CurrentImageComposer);
        base.StartExpand();
    }

    public override void OnDeleted()
    {
        // The reset went into the open local history, so the strokes and the reset become one
        // image history step; the local history is reopened while the panel stays expanded.
        _brushHistoryManager.FinishLocalHistory();
        if (IsFilterExpand)
        {
            _brushHistoryManager.StartLocalHistory(_composerStorage.CurrentImageComposer);
        }
        base.OnDeleted();
    }

    public override void StartCollapse()
    {
        // The base collapse runs first, and then the hover handlers added in StartExpand are
        // removed.
        base.StartCollapse();
        _brushStateReporter.MouseEnter -= OnBrushMouseEnter;
        _brushStateReporter.MouseLeave -= OnBrushMouseLeave;
    }

    public override void OnFinishedCollapse()
    {
        _brushHistoryManager.FinishLocalHistory();
    }

    private void OnBrushModeChanged(BrushModeEnum mode)
    {
        _maskSettings.SetCurrentBrushMode(mode);
    }

    public override List<IFilterItem> GetFilterItems()
    {
        List<IFilterItem> items = base.GetFilterItems();
        // Only the first expandable item gets the mask settings, at its top. With no such item, or
        // a null list, the items come back as they are.
        ExpandableFilterItemViewModel? item = items?.FirstOrDefault(item => item is ExpandableFilterItemViewModel) as ExpandableFilterItemViewModel;
        item?.Items.Insert(0, _maskSettings);

        return items;
    }

    /// <summary>
    /// Moving the brush out of the image hides the mask, and moving it back in shows the mask
    /// again.
    /// </summary>
    private void OnBrushMouseLeave()
    {
        ShowHideMask(false);
    }

    private void OnBrushMouseEnter()
    {
        ShowHideMask(true);
    }

    protected override bool GetEnabledCondition()
    {
        // Returns true on every call, so this class adds no enabling condition of its own.
        return true;
    }
}
