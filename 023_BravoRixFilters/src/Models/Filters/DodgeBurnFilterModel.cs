/*
 * Dodge-and-burn brush filter. Its Amount effect defaults to 100 and its mask settings item
 * follows the base panel items. Brush strokes go into a local history that opens when the panel
 * expands and closes when the collapse finishes. While the panel is expanded, brush mouse enter
 * and leave show and hide the mask. History step changes and edits on this filter's EditId raise
 * FilterUpdated. Delete snapshots the current layer's edit before and after resetting it, then
 * registers redo and undo actions that restore those snapshots and reload the DTO.
 */
using Common.Brush.ViewModels;
using Common.Core;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.Instruments.Settings;
using Common.Filters.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using CyraTo;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.BaseEffects;

namespace BravoRix.Filters.Models.Filters;

public class DodgeBurnFilterModel : FilterModel
{
    /// <summary>
    /// Amount value used whenever the stored effect does not count as changed.
    /// </summary>
    private const int DefaultAmount = 100;
    private const string AmountEffectName = "Amount";

    private readonly IBrushStateReporter _brushStateReporter;
    private readonly DodgeBurnMaskFilterItemViewModel _maskSettings;
    private readonly IEditsManager _editsManager;
    private readonly IBrushHistoryManager _brushHistoryManager;
    private readonly IImageComposerStorage? _imageComposerStorage;
    private readonly EffectModel _amount;
    public override bool IsMaskingEnabled => false;

    public override bool AllowsSplitCompare => false;

    protected override InstrumentBrushSettings Settings { get; set; } = new DodgeBurnBrushSettings();

    public DodgeBurnFilterModel(IFilterDTO filter,
        IEffectsFactory? effectsFactory,
        PaintBrushSettingsViewModel brushSettingsViewModel,
        IBrushStateReporter brushStateReporter,
        IEditsManager editsManager,
        IMaskManager maskManager,
        IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IEventAggregator eventAggregator,
        IBrushHistoryManager brushHistoryManager,
        IDescriptionInfoProvider descriptionInfoProvider,
        IImageComposerStorage? imageComposerStorage)
        : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator,
            descriptionInfoProvider)
    {
        _brushHistoryManager = brushHistoryManager;
        _brushStateReporter = brushStateReporter;
        _editsManager = editsManager;
        _imageComposerStorage = imageComposerStorage;

        _maskSettings = new DodgeBurnMaskFilterItemViewModel(brushSettingsViewModel)
        {
            IsEnabled = true
        };
        _amount = GetEffect(AmountEffectName);

        _brushHistoryManager.LocalHistoryStepChanged += OnHistoryStepChanged;
        // Both subscriptions are made here and never removed in this class, so they last as long
        // as the model.
        Settings.BrushModeChanged += OnBrushModeChanged;
    }

    protected override void SetDTO(IFilterDTO filter)
    {
        base.SetDTO(filter);

        _amount.UpdateModel(filter.GetEffect(AmountEffectName), DefaultAmount);
        // UpdateModel already receives 100 as its default. When the effect still counts as
        // unchanged, the displayed value is also forced to 100.
        if (!_amount.IsValueChanged)
        {
            _amount.SetVisualValue(DefaultAmount);
        }
    }

    public override void StartExpand()
    {
        _brushStateReporter.MouseEnter += OnBrushMouseEnter;
        _brushStateReporter.MouseLeave += OnBrushMouseLeave;

        // The mask item and the shared brush settings view model are aligned with the current
        // brush mode before the base expansion runs.
        _maskSettings.SetCurrentBrushMode(BrushSettings.SelectedBrushMode);
        _maskSettings.BrushSettingsViewModel.UpdateSelectedOption(BrushSettings.SelectedBrushMode);

        base.StartExpand();

        // UpdateEdit is the callback passed to the local history, and "Dodge & Burn" is its label.
        // The null-forgiving operator assumes composer storage was supplied.
        _brushHistoryManager.StartLocalHistory(_imageComposerStorage!.CurrentImageComposer, UpdateEdit, "Dodge & Burn");
    }

    public override void OnDeleted()
    {
        base.OnDeleted();

        _brushHistoryManager.AddInitOperation();
    }

    public override void Delete()
    {
        var currentLayer = _imageComposerStorage.CurrentImageComposer?.CurrentLayer;
        if (currentLayer != null)
        {
            // This snapshot, taken before the reset, becomes the undo state.
            var undoEditId = currentLayer.StoreEditFully(EditId);

            currentLayer.ResetEdit(EditId);

            // Reloading the DTO from the edits manager puts the reset values into the model before
            // the redo snapshot is taken.
            UpdateDTO();

            // This second snapshot, taken after the reset, becomes the redo state.
            var redoEditId = currentLayer.StoreEditFully(EditId);

            // The local functions capture the layer and the snapshot ids. Each one restores its
            // snapshot and then reloads the DTO.
            async void Redo() => await RestoreEditAndMaskAsync(currentLayer, redoEditId);
            async void Undo() => await RestoreEditAndMaskAsync(currentLayer, undoEditId);

            // When there is no current layer, nothing is reset and no history action is added.
            _brushHistoryManager.AddAction(Redo, Undo);
        }
    }

    public override void StartCollapse()
    {
        base.StartCollapse();

        _brushStateReporter.MouseEnter -= OnBrushMouseEnter;
        _brushStateReporter.MouseLeave -= OnBrushMouseLeave;
    }

    public override void OnFinishedCollapse()
    {
        _brushHistoryManager.FinishLocalHistory();
    }

    private void UpdateEdit(string editId)
    {
        // Edits that belong to other filters are ignored.
        if (editId == EditId)
        {
            RaiseFilterUpdated();
        }
    }

    public override List<IFilterItem> GetFilterItems()
    {
        var filterItems = base.GetFilterItems();

        filterItems.Add(_maskSettings);
        filterItems.Add(new MarginItemViewModel(MarginItemsEnum.FourFilterParameters));

        return filterItems;
    }

    public override void PrepareModelForEditMask()
    {
        base.PrepareModelForEditMask();

        if (!_amount.IsValueChanged)
        {
            // Sets the default amount without a history step, so preparing the mask does not count
            // as a user edit.
            _amount.UpdateValue(DefaultAmount, saveToHistory: false);
        }
    }

    public override bool IsFilterChanged()
    {
        // The filter counts as changed when the base says so or when its edit parameters differ
        // from the defaults.
        return base.IsFilterChanged() || !GetIsEditHasDefaultParameters();
    }

    private void OnBrushModeChanged(BrushModeEnum mode)
    {
        _maskSettings.SetCurrentBrushMode(mode);
    }

    private void OnBrushMouseLeave()
    {
        ShowHideMask(false);
    }

    private void OnBrushMouseEnter()
    {
        ShowHideMask(true);
    }

    private void OnHistoryStepChanged(LocalHistoryStepEventArgs args)
    {
        RaiseFilterUpdated();
    }

    private void UpdateDTO()
    {
        // The null-forgiving operator assumes the edits manager holds an edit of this filter type.
        // SetDTO then applies the Amount default rule again.
        var item = _editsManager.GetDtoFromEdit(FilterType)!;
        SetDTO(item);
    }

    private async Task RestoreEditAndMaskAsync(ILayerModel currentLayer, string redoStateId)
    {
        await currentLayer.RestoreEditFullyAsync(EditId, redoStateId);
        UpdateDTO();
    }
}
