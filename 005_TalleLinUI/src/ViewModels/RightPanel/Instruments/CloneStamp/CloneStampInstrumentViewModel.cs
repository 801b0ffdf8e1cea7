/*
 * Builds the clone-stamp tool's panel and ties it to L5CloneStampModel. The constructor adds a
 * caption and three sliders, for size, softness and strength, whose edits go to
 * CloneStampControlsViewModel. That view model's change events move the sliders back when the
 * values change elsewhere. Entering, leaving or deleting in the tool, or an edit update or clone
 * start from the model, passes the model's current edit to CloneParamsModel. The tool is then
 * marked changed from IsParamsChanged, and FilterValuesUpdated is raised. Quick compare turns
 * edits off and on through IEditsManager.
 */
using TalleLin.UI.DataModels;
using System;
using Common.Brush.ViewModels;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Core.Interfaces.Instruments;
using Common.Settings;
using Common.Settings.FeaturesDiscoverability;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Web.Helpers;
using TalleLin.UI.Models.Modes.CloneStamp;
using TalleLin.UI.Models.RightPanel.Instruments;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using FenteNo.Filters.Edits;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.ViewModels.BaseEffects;

namespace TalleLin.UI.ViewModels.RightPanel.Instruments.CloneStamp
{
    public class CloneStampInstrumentViewModel : InstrumentViewModel, IInstrument, ITool, IDisposable
    {
        /// <summary>
        /// These labels go to the slider data models as given; only the hint text is translated
        /// here.
        /// </summary>
        private const string _sizeText = "Size";
        private const string _softnessText = "Softness";
        private const string _opacityText = "Strength";

        private readonly CloneStampControlsViewModel _controlsViewModel;
        private readonly IEditsManager _editsManager;
        private readonly L5CloneStampModel _model;
        private readonly CloneParamsModel _cloneParamsModel;
        /// <summary>
        /// The hint is translated once, when the instance is built.
        /// </summary>
        private readonly string _hintText = TranslatorExtension.Translate("Clone & Stamp");

        private InstrumentSliderModel _radiusModel;
        private InstrumentSliderModel _softnessModel;
        private InstrumentSliderModel _opacityModel;
        private bool _isMouseOver;
        private bool _isQuickCompare;

        public InstrumentBrushPresetViewModel SelectedOption => _controlsViewModel.SelectedOption;

        public override event Action FilterValuesUpdated;

        public string Icon => "CloneToolIcon";
        public string Hint => _hintText;

        public bool IsMouseOver
        {
            get => _isMouseOver;
            set => this.SetProperty(ref _isMouseOver, value);
        }

        public override bool IsQuickCompare
        {
            get => _isQuickCompare;
            set => this.SetProperty(ref _isQuickCompare, value);
        }

        /// <summary>
        /// The edits manager is handed to the model before the items are built. EditUpdated is
        /// subscribed last, after the sliders and params model exist.
        /// </summary>
        public CloneStampInstrumentViewModel(L5CloneStampModel model, string parentPanelName, CloneStampControlsViewModel controlsViewModel, IInstrumentCollapser collapser, IEditsManager editsManager, ICommonSettings commonSettings, IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper)
            : base(NavigationToViewEnum.CloneStamp, parentPanelName, collapser, model, commonSettings, featuresDiscoverabilityHelper, true)
        {
            _controlsViewModel = controlsViewModel;
            _editsManager = editsManager;
            model.StartClone += OnStartClone;
            _model = model;
            _cloneParamsModel = new CloneParamsModel();

            _model.SetEditManager(_editsManager);

            InitItems();

            _model.EditUpdated += OnEditUpdated;
        }

        /// <summary>
        /// The current edit is read into the params model before InitClone runs.
        /// </summary>
        public void EnterToolMode()
        {
            InitCloneParamsModel();
            ExpandFinished();
            _model.InitClone();
        }

        /// <summary>
        /// The discard flag is set on the model before the current edit is read, so the changed
        /// flag reflects the model after that choice.
        /// </summary>
        public void ExitToolMode(bool discardChanges)
        {
            _model.SetIsDiscard(discardChanges);

            _cloneParamsModel.SetMiplParams(_model.GetModeCurrentEdit());
            SetChanged(_cloneParamsModel.IsParamsChanged());

            FinishCollapseAsync();
        }

        /// <summary>
        /// Leaving through the filter panel always exits without discarding changes.
        /// </summary>
        public override void NavigateFromFilterPanel()
        {
            base.NavigateFromFilterPanel();
            ExitToolMode(false);
        }

        /// <summary>
        /// Delete resets the model's brush through the controls and then recomputes the changed
        /// flag from the current edit.
        /// </summary>
        protected override void DeleteCommandExecute()
        {
            _controlsViewModel.Reset();
            InitCloneParamsModel();
        }

        private void InitItems()
        {
            Items.Add(new ToolCaptionViewModel(FilterType.ToString()));

            // The same method is passed as both callbacks, so either kind of slider change sets
            // the size. The same holds for softness and strength below.
            var radiusModel = new InstrumentControlDataModel(InstrumentBrushPresetViewModel.MinSize, InstrumentBrushPresetViewModel.MaxSize, InstrumentBrushPresetViewModel.DefaultSize, _sizeText,
                _controlsViewModel.ChangeSize, _controlsViewModel.ChangeSize);
            _radiusModel = new InstrumentSliderModel(radiusModel);
            Items.Add(new InstrumentSliderViewModel(_radiusModel));

            Items.Add(new MarginItemViewModel(MarginItemsEnum.ElementsGap20));

            var softnessModel = new InstrumentControlDataModel(InstrumentBrushPresetViewModel.MinSoftness, InstrumentBrushPresetViewModel.MaxSoftness,
                InstrumentBrushPresetViewModel.DefaultSoftness, _softnessText, _controlsViewModel.ChangeSoftness, _controlsViewModel.ChangeSoftness);
            _softnessModel = new InstrumentSliderModel(softnessModel);
            Items.Add(new InstrumentSliderViewModel(_softnessModel));

            Items.Add(new MarginItemViewModel(MarginItemsEnum.ElementsGap20));

            InstrumentControlDataModel opacityModel = new InstrumentControlDataModel(InstrumentBrushPresetViewModel.MinOpacity, InstrumentBrushPresetViewModel.MaxOpacity,
                InstrumentBrushPresetViewModel.DefaultOpacity, _opacityText, _controlsViewModel.ChangeOpacity, _controlsViewModel.ChangeOpacity);
            _opacityModel = new InstrumentSliderModel(opacityModel);
            // The strength control is built as a SliderViewModel, while size and softness use
            // InstrumentSliderViewModel.
            Items.Add(new SliderViewModel(_opacityModel));

            Items.Add(new MarginItemViewModel(MarginItemsEnum.EffectsSections40));

            // These subscriptions let changes made by keyboard shortcuts or defaults move the
            // sliders.
            _controlsViewModel.BrushSizeChanged += OnRadiusChanged;
            _controlsViewModel.SoftnessChanged += OnSoftnessChanged;
            _controlsViewModel.OpacityChanged += OnOpacityChanged;
        }

        private void OnRadiusChanged(int value)
        {
            // This only sets the slider's value, and calls nothing back on the controls view
            // model.
            _radiusModel.SetValueModel(value);
        }

        private void OnSoftnessChanged(int value)
        {
            _softnessModel.SetValueModel(value);
        }

        private void OnOpacityChanged(int value)
        {
            _opacityModel.SetValueModel(value);
        }

        public void Dispose()
        {
            // Dispose does nothing but suppress finalization.
            GC.SuppressFinalize(this);
        }

        protected override void QuickCompareCommandExecute(bool? isQuickCompare)
        {
            // A non-null request is applied when compare is off or differs from it; null, or
            // asking for true while already on, turns compare off and re-enables edits.
            if (isQuickCompare != null && (!IsQuickCompare || IsQuickCompare != isQuickCompare))
            {
                IsQuickCompare = (bool)isQuickCompare;
                if (IsQuickCompare)
                    _editsManager.DisableEdit();
                else
                    _editsManager.EnableEdit();
            }
            else
            {
                if (IsQuickCompare)
                    _editsManager.EnableEdit();
                IsQuickCompare = false;
            }
        }

        private void OnStartClone()
        {
            // A started clone is recorded before the changed flag is recomputed, so the tool can
            // report a change straight away.
            _cloneParamsModel.CloneExecuted();
            RaiseIsChanged();
        }

        private void InitCloneParamsModel()
        {
            // The model's current edit is passed to the params model, and the changed flag and
            // listeners are then refreshed.
            _cloneParamsModel.SetMiplParams(_model.GetModeCurrentEdit());
            RaiseIsChanged();
        }

        private void RaiseIsChanged()
        {
            // The changed flag is set before FilterValuesUpdated fires, so handlers read the new
            // value.
            SetChanged(_cloneParamsModel.IsParamsChanged());
            FilterValuesUpdated?.Invoke();
        }

        private void OnEditUpdated()
        {
            // Every edit update from the model re-reads the current edit.
            InitCloneParamsModel();
        }

        public void SendSaveAnalyticEvent()
        {
            // This only sends the done-button analytics event.
            Analytics.Send(AnalyticsEventsEnum.DoneButtonCloneStamp);
        }
    }
}
