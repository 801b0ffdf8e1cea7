/*
 * Builds the Erase tool panel from these items: a caption, an erase-after-each-stroke toggle, a
 * select/deselect radio pair, a brush-size slider and an erase button. EnterToolMode subscribes to
 * the model's mode and masked-erase events and syncs the controls. ExitToolMode removes those
 * subscriptions, resets the brush size and records whether the mask or the erase parameters
 * changed, so the two calls must be paired. Erasing is routed through EraseControlsViewModel's
 * EraseCommand. Results come back through MaskedErased, which resets the button, updates the
 * parameter snapshot and raises the changed state. Quick compare disables or enables the current
 * edit through the edits manager.
 */
using TalleLin.UI.DataModels;
using System;
using Common.Core.Interfaces.Instruments;
using Common.Filters.Interfaces;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.Settings;
using Common.Settings.FeaturesDiscoverability;
using Common.Web.Helpers;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.ViewModels.BaseEffects;
using FenteNo.Filters.ViewModels.Buttons;
using FenteNo.Instruments.ViewModels;
using TalleLin.UI.Models.Modes.Erase;
using TalleLin.UI.Models.RightPanel.Instruments;
using Common.Infrastructure.ApplicationEnvironment;

namespace TalleLin.UI.ViewModels.RightPanel.Instruments.Erase;

public class EraseInstrumentViewModel : InstrumentViewModel, ITool
{
    private const string _brushSizeText = "Size";
    private const string _selectText = "Select";
    private const string _deselectText = "Deselect";
    private const string _eraseText = "Erase";
    private const string _applyAutomationId = "erase_apply_btn";

    private readonly L5EraseModel _model;
    private readonly EraseControlsModel _eraseControlsModel;
    private readonly EraseControlsViewModel _eraseControlsViewModel;
    private readonly TripleRadioButtonsViewModel _tripleRadioButtonsViewModel;
    private readonly IImageComposerStorage _composerStorage;
    private readonly EraseParamsModel _eraseParamsModel;
    private readonly IDialogCreator _dialogCreator;
    private readonly IDispatcher _dispatcher;
    private readonly IEditsManager _editsManager;

    private InstrumentSliderModel _brushRadiusModel;
    private TogglerViewModel _eraseAfterEachStrokeToggler;
    private bool _isMouseOver;

    /// <summary>
    /// Translated once, when the instance is built.
    /// </summary>
    private readonly string _hintText = TranslatorExtension.Translate("Erase");

    private EraseButtonViewModel _eraseButtonViewModel;

    private bool _isQuickCompare;

    public override event Action FilterValuesUpdated;

    public string Icon => "EraseToolIcon";

    public string Hint => _hintText;

    public override bool IsQuickCompare
    {
        get => _isQuickCompare;
        set => SetProperty(ref _isQuickCompare, value);
    }

    public bool IsMouseOver
    {
        get => _isMouseOver;
        set => SetProperty(ref _isMouseOver, value);
    }

    public EraseInstrumentViewModel(L5EraseModel eraseModel, string parentPanelName, IImageComposerStorage composerStorage,
        IInstrumentCollapser collapser, IEditsManager editsManager, ICommonSettings commonSettings, IDialogCreator dialogCreator,
        IDispatcher dispatcher, IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper)
        : base(NavigationToViewEnum.EditErase, parentPanelName,
            collapser, eraseModel, commonSettings, featuresDiscoverabilityHelper)
    {
        _dialogCreator = dialogCreator;
        _dispatcher = dispatcher;
        _editsManager = editsManager;
        _composerStorage = composerStorage;
        _eraseParamsModel = new EraseParamsModel();
        _model = eraseModel.OrThrowIfNull(nameof(eraseModel));
        _eraseControlsModel = new EraseControlsModel(_model);
        _eraseControlsViewModel = new EraseControlsViewModel(_eraseControlsModel, editsManager);
        _tripleRadioButtonsViewModel = new TripleRadioButtonsViewModel(TranslatorExtension.Translate(_selectText),
            TranslatorExtension.Translate(_deselectText), SetSelectEraseMode, SetDeselectEraseMode);
        // Kept for the whole lifetime of the instance, so size changes raised by the controls
        // model also move the slider.
        _eraseControlsModel.BrushSizeChanged += BrushSizeChanged;
        _model.SetEditManager(_editsManager);
        // Must run before EnterToolMode can be used, because it creates the toggler, slider model
        // and erase button that EnterToolMode reads.
        InitItems();

        // Whenever the model reports an edit update, the parameter snapshot, the button state and
        // the changed flag are refreshed.
        _model.EditUpdated += OnEditUpdated;
    }

    /// <inheritdoc/>
    public override void SetDefaults()
    {
        _eraseControlsModel.SetDefaultBrushSize();
    }

    public void EnterToolMode()
    {
        // These handlers are added here and removed only in ExitToolMode, so entering twice
        // without exiting attaches each handler twice.
        _model.EraseModeChanged += OnEraseModeChanged;
        _model.MaskedErased += OnMaskedErased;
        UpdateEraseAfterEachStroke();
        _tripleRadioButtonsViewModel.UpdateButtonsState();
        _eraseControlsModel.SubscribeToBrushSizeEvents();
        InitEraseParamsModel();
        StartExpand(true);
        ExpandFinished();
    }

    public void ExitToolMode(bool discardChanges)
    {
        // The discard flag is handed to the model before the final parameter snapshot is taken.
        _model.SetDiscardChanges(discardChanges);
        _model.EraseModeChanged -= OnEraseModeChanged;
        _model.MaskedErased -= OnMaskedErased;
        _eraseButtonViewModel.OnEraseFinished();
        _brushRadiusModel.Reset();
        // The slider returns to its default, and the controls model is given the same value, so
        // the next entry starts at the default size.
        _eraseControlsModel.SelectBrushSize(_brushRadiusModel.DefaultValue);
        _eraseControlsModel.UnsubscribeFromBrushSizeEvents();
        // The snapshot is refreshed from the model's current edit before the changed flag is
        // computed. The flag is true if the mask changed or the parameters differ.
        _eraseParamsModel.SetMiplParams(_model.GetModeCurrentEdit());
        SetChanged(_model.IsMaskChanged || _eraseParamsModel.IsParamsChanged());
        // Collapse is started without awaiting it.
        _ = FinishCollapseAsync();
    }

    public override void NavigateFromFilterPanel()
    {
        base.NavigateFromFilterPanel();
        ExitToolMode(false);
    }

    private void InitItems()
    {
        Items.Add(new ToolCaptionViewModel(FilterType.ToString()));

        // The toggler starts checked. UpdateEraseAfterEachStroke then hides the erase button and
        // radio buttons until the user turns it off.
        _eraseAfterEachStrokeToggler = new TogglerViewModel(true, EraseAfterEachStrokeOn, EraseAfterEachStrokeOff);
        Items.Add(_eraseAfterEachStrokeToggler);

        Items.Add(new MarginItemViewModel(MarginItemsEnum.SmallMarginFilterNameBottom));

        Items.Add(_tripleRadioButtonsViewModel);

        // Range and default come from EraseControlsModel's constants. SelectBrushSize is passed as
        // both callbacks, so either slider notification sets the size.
        InstrumentControlDataModel brushSizeSlider = new(EraseControlsModel.MinSize,
            EraseControlsModel.MaxSize, EraseControlsModel.DefaultSize, _brushSizeText, _eraseControlsModel.SelectBrushSize,
            _eraseControlsModel.SelectBrushSize);
        _brushRadiusModel = new InstrumentSliderModel(brushSizeSlider);
        Items.Add(new RadiusSliderViewModel(_brushRadiusModel));

        Items.Add(new MarginItemViewModel(MarginItemsEnum.MarginBetweenEraseSizeBtn));

        _eraseButtonViewModel = new EraseButtonViewModel(TranslatorExtension.Translate(_eraseText), Erase,
            automationId: _applyAutomationId);
        Items.Add(_eraseButtonViewModel);
    }

    /// <summary>
    /// Both radio handlers call ChangeEraseMode; neither passes a target mode.
    /// </summary>
    private void SetSelectEraseMode()
    {
        _eraseControlsViewModel.ChangeEraseMode();
    }

    private void SetDeselectEraseMode()
    {
        _eraseControlsViewModel.ChangeEraseMode();
    }

    private void EraseAfterEachStrokeOn()
    {
        // Any mask change still pending is applied before auto-erase takes over.
        if (_model.IsMaskChanged)
        {
            Erase();
        }

        // The check covers both false and null. In either case the model's mode is changed,
        // because the radio buttons are about to be hidden.
        if (_tripleRadioButtonsViewModel.FirstButtonChecked != true)
        {
            _model.ChangeEraseMode();
        }

        UpdateEraseAfterEachStroke();
    }

    private void EraseAfterEachStrokeOff()
    {
        UpdateEraseAfterEachStroke();
    }

    private void InitEraseParamsModel()
    {
        _eraseParamsModel.SetMiplParams(_model.GetModeCurrentEdit());
        // With no composer or no current layer, the button is initialised as not erasing.
        ILayerModel currentLayer = _composerStorage.CurrentImageComposer?.CurrentLayer;
        _eraseButtonViewModel.Init(currentLayer?.IsErasing ?? false);
        RaiseIsChanged();
    }

    private void RaiseIsChanged()
    {
        SetChanged(_model.IsMaskChanged || _eraseParamsModel.IsParamsChanged());
        // Listeners are notified after the changed flag is updated.
        FilterValuesUpdated?.Invoke();
    }

    private void BrushSizeChanged(int brushSize)
    {
        _brushRadiusModel.SetValueModel(brushSize);
    }

    private void Erase()
    {
        _eraseControlsViewModel.EraseCommand.Execute();
    }

    private void OnMaskedErased(ImageInpaintStatuses status)
    {
        // The button is reset and the erase recorded first, whatever the status, so the UI leaves
        // its erasing state even on failure.
        _eraseButtonViewModel.OnEraseFinished();
        _eraseParamsModel.EraseExecuted();
        RaiseIsChanged();
        // A TooWide result shows a message box, marshalled through the dispatcher. Every other
        // status dumps the edits state.
        if (status == ImageInpaintStatuses.TooWide)
        {
            _dispatcher.Invoke(OnTooLargeAreaSelected);
        }
        else
        {
            _editsManager.DumpState();
        }
    }

    private void OnTooLargeAreaSelected()
    {
        string message = TranslatorExtension.Translate("Sorry, but selected area is too large to be removed. Please select smaller objects.");
        string caption = TranslatorExtension.Translate("Erase can't be done");
        _dialogCreator.MessageBox.Show(caption, message);
    }

    private void OnEditUpdated()
    {
        InitEraseParamsModel();
    }

    protected override void DeleteCommandExecute()
    {
        // The controls model is reset for the current edit id. The radio buttons and parameter
        // snapshot are then resynced to match.
        _eraseControlsModel.Reset(_editsManager.EditId);
        _tripleRadioButtonsViewModel.UpdateButtonsState();
        InitEraseParamsModel();
    }

    private void OnEraseModeChanged(BrushModesEnum mode)
    {
        // Only ADD counts as erasing; any other mode sets the buttons to the non-erasing state.
        bool isErasing = mode == BrushModesEnum.ADD;
        _tripleRadioButtonsViewModel.SetButtonsState(isErasing);
    }

    private void UpdateEraseAfterEachStroke()
    {
        bool eraseAfterEachStroke = _eraseAfterEachStrokeToggler.IsChecked;
        _model.SetEraseAfterEachStroke(eraseAfterEachStroke);
        // The erase button and the radio pair are visible only while auto-erase is off.
        _eraseButtonViewModel.SetIsVisible(!eraseAfterEachStroke);
        _tripleRadioButtonsViewModel.SetIsVisible(!eraseAfterEachStroke);
    }

    protected override void QuickCompareCommandExecute(bool? isQuickCompare)
    {
        // A null value, or the same value while compare is already on, turns compare off and
        // enables the edit again if compare was on.
        if (!isQuickCompare.HasValue || IsQuickCompare && IsQuickCompare == isQuickCompare)
        {
            if (IsQuickCompare)
            {
                _editsManager.EnableEdit();
            }
            IsQuickCompare = false;
            return;
        }

        // Any other input is taken as given. For example, true while compare is off disables the
        // edit, and false enables the edit whether or not compare was on.
        IsQuickCompare = isQuickCompare == true;

        if (IsQuickCompare)
        {
            _editsManager.DisableEdit();
        }
        else
        {
            _editsManager.EnableEdit();
        }
    }

    public void SendSaveAnalyticEvent()
    {
        Analytics.Send(AnalyticsEventsEnum.EditErase);
    }
}
