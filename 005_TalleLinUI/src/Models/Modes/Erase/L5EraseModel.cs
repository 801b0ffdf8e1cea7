/*
 * Drives erase mode on the current image layer: it gates the brush strokes that build a mask, runs
 * the erase on that mask, and records mask and erase steps through EraseHistoryManager. Entering
 * the mode binds the current layer, begins erase mode on it, stores the initial state, starts
 * local history and then allows drawing. Leaving reverses these steps and may discard the changes.
 * An erase turns drawing off until the layer reports the masked erase done for the same layer id.
 * Brush size arrives in pixels and is turned into brush settings with the render manager.
 */
using Common.Core.Models.Zoom.Points;
using Common.Core;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Erase.Models;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Primitives;
using CyraTo;
using CyraTo.Custom;
using Prism.Events;
using FenteNo.Core.Interfaces.Tutorial;
using TalleLin.UI.Models.Modes.Base;
using Unity;

namespace TalleLin.UI.Models.Modes.Erase
{
    public class L5EraseModel : BaseStrokesModel
    {
        public bool IsMaskChanged { get; protected set; } = false;
        public override string EditId => CurrentEditsManager?.EditId;
        public event Action<BrushModesEnum> EraseModeChanged;
        public event Action<bool> MaskVisibilityChanged;
        public event Action<int> ChangeBrushSizeWithDelta;
        public event Action UpdateBrushSize;
        public event Action<int> BrushSizeChanged;
        public event Action EditUpdated;
        public event Action<bool> IsDrawingAllowedChanged;
        public event Action<ImageInpaintStatuses> WiresErased;
        public event Action<ImageInpaintStatuses> DustErased;
        public event Action<ImageInpaintStatuses> MaskedErased;

        private readonly IRenderManager _renderManager;
        private readonly IHintExecutor _hintExecutor;
        private readonly INavigationManager _navigationManager;
        private readonly IImageComposerStorage _imageComposerStorage;
        private readonly EraseHistoryManager _eraseHistoryManager;
        private readonly IProcessingStatusReporter _processingStatusReporter;
        private readonly IEventAggregator _eventAggregator;
        private readonly BrushSettingsConverter _brushSettingsConverter;
        private readonly IDispatcher _dispatcher;

        private BrushModesEnum _lastBrushMode;
        private ILayerModel _currentLayer;
        private string _lastLayerId;
        private bool _eraseAfterEachStroke = false;
        private bool _isDrawingAllowed = false;
        private bool _discardChanges = false;

        [InjectionConstructor]
        public L5EraseModel(IRenderManager renderManager,
            IDispatcher dispatcher,
            IHintExecutor hintExecutor,
            INavigationManager navigationManager,
            IImageComposerStorage imageComposerStorage,
            IFiltersAvailabilityProvider filtersAvailabilityProvider,
            EraseHistoryManager eraseHistoryManager,
            IEventAggregator eventAggregator,
            IDescriptionInfoProvider descriptionInfoProvider,
            IProcessingStatusReporter processingStatusReporter) : base(FilterType.ERASE, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
        {
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            // The injected event aggregator only goes to the base constructor; this class
            // publishes on the shared EventContainer instance.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _brushSettingsConverter = new BrushSettingsConverter();

            _dispatcher = dispatcher;
            _hintExecutor = hintExecutor;
            _navigationManager = navigationManager;
            _imageComposerStorage = imageComposerStorage;
            _eraseHistoryManager = eraseHistoryManager;
            _processingStatusReporter = processingStatusReporter;

            // History handlers are attached once, for the model's lifetime, not per navigation.
            _eraseHistoryManager.LocalHistoryStepChanged += OnLocalHistoryStepChanged;
            _eraseHistoryManager.ImageHistoryStepChanging += OnImageHistoryStepChanging;
            _eraseHistoryManager.ImageHistoryStepChanged += OnImageHistoryStepChanged;
        }

        public void SizeChangeWithDelta(int size)
        {
            ChangeBrushSizeWithDelta?.Invoke(size);
        }

        private void RaiseBrushSizeChanged(int size)
        {
            BrushSizeChanged?.Invoke(size);
        }

        public override async Task OnNavigateToAsync()
        {
            var currentImageComposer = _imageComposerStorage.CurrentImageComposer;
            var currentLayer = currentImageComposer?.CurrentLayer;
            // With no current layer the base navigation is skipped and drawing stays disabled; the
            // layer of an earlier visit is dropped, so leaving finishes nothing on it.
            _currentLayer = currentLayer;
            if (currentLayer == null)
            {
                return;
            }

            await base.OnNavigateToAsync();

            // ScaleChanged is attached only when a layer exists, and OnNavigateFromAsync detaches
            // it under the same non-null layer check, so the two stay paired.
            _renderManager.ScaleChanged += OnScaleChanged;

            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
            _eventAggregator.GetEvent<SplitCompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);

            // Asks the controls to re-apply their pixel size, so the brush radius is converted
            // with the render manager's current state.
            RaiseUpdateBrushSize();

            if (!string.IsNullOrEmpty(EditId))
            {
                _currentLayer.BeginEraseModeOnLayer(EditId);
            }

            // The starting state is stored before local history begins so that leaving the mode
            // can go back to it; the layer's erase state is kept once erase mode has begun.
            _eraseHistoryManager.StoreInitialEditState(EditId);

            // UpdateEdit is the history callback; it raises EditUpdated only for the current edit
            // id.
            _eraseHistoryManager.StartLocalHistory(EditId, action: UpdateEdit);
            // Drawing is enabled last, so strokes are refused until layer and history are ready.
            _isDrawingAllowed = true;
        }

        public override async Task OnNavigateFromAsync()
        {
            await base.OnNavigateFromAsync()
                .FreeContext();

            if (_currentLayer != null)
            {
                _renderManager.ScaleChanged -= OnScaleChanged;
                if (!string.IsNullOrEmpty(EditId))
                {
                    _currentLayer.FinishEraseMode();
                }

                // With _discardChanges set through SetDiscardChanges, local history is finished by
                // throwing away the changes made in this visit.
                _eraseHistoryManager.FinishLocalHistory(_discardChanges);
            }

            // The discard flag and mask flag are cleared on every exit, so a discard request
            // applies to one exit only.
            _discardChanges = false;
            IsMaskChanged = false;

            _eventAggregator.GetEvent<SplitCompareEnabled>().Publish(true);
        }

        public override void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
            // A null setting falls back to full opacity, radius 0.03 and no softness.
            brushSetting ??= new BrushSettingWrapper { Opacity = 1f, Radius = 0.03f, Softness = 0f };
            base.SetBrushSettings(brushSetting);
        }

        private void OnScaleChanged(double scale)
        {
            RaiseUpdateBrushSize();
        }

        private void RaiseUpdateBrushSize()
        {
            UpdateBrushSize?.Invoke();
        }

        public void SetBrushSize(int brushSize)
        {
            // The pixel size is converted with the render manager before it reaches the base
            // settings, then BrushSizeChanged reports the pixel value.
            SetBrushSettings(_brushSettingsConverter.ToMiplType(brushSize, _renderManager));
            RaiseBrushSizeChanged(brushSize);
        }

        public void ClearMask()
        {
            SetMaskVisibility(false);
            IsMaskChanged = false;
            _imageComposerStorage.CurrentImageComposer?.ClearMask();
        }

        public void SetBrushMode(BrushModesEnum brushMode)
        {
            _imageComposerStorage.CurrentImageComposer?.SetBrushMode(brushMode);
            _lastBrushMode = brushMode;
        }

        public void StartStroke()
        {
            // Strokes are ignored while an erase is running or before entry, and in subtract mode
            // until the mask has been changed.
            if (!IsCanBrush())
            {
                return;
            }

            SetMaskVisibility(true);
            IsMaskChanged = true;

            _hintExecutor.InstrumentChanged(FilterType.ERASE);

            _imageComposerStorage.CurrentImageComposer?.StartStroke();
        }

        public void StopStroke()
        {
            if (!IsCanBrush())
            {
                return;
            }

            _imageComposerStorage.CurrentImageComposer?.FinishStroke();

            // When the mask is kept between erases, each finished stroke becomes a separate mask
            // step in undo/redo.
            if (!_eraseAfterEachStroke)
            {
                _eraseHistoryManager.AddMaskOperationToUndoRedo(true);
                EditUpdated?.Invoke();
                return;
            }

            // Last mask operation triggers eraser execution
            Erase();
        }

        public void Stroke(ImagePoint point)
        {
            if (!IsCanBrush())
            {
                return;
            }

            // Image coordinates become an Offset, and the current radius, opacity and softness are
            // copied into a round brush for this stroke point.
            _imageComposerStorage.CurrentImageComposer?.Stroke(new Offset(point.X, point.Y),
                new RoundBrushSettings(CurrentBrushSettings.Radius, CurrentBrushSettings.Opacity, CurrentBrushSettings.Softness));
        }

        public async Task PrepareEraseAsync()
        {
            SetBrushMode(BrushModesEnum.ADD);
            // The mode is set on the calling thread, but EraseModeChanged is raised through the
            // dispatcher.
            await _dispatcher.InvokeAsync(() => RaiseEraseModeChanged(BrushModesEnum.ADD))
                .FreeContext();
        }

        public void Reset(string editId)
        {
            _imageComposerStorage.CurrentImageComposer?.CurrentLayer?.ResetEdit(editId, false);

            // After the edit is reset, the mode counts as applied with an empty, hidden mask, and
            // the reset is recorded as an erase step.
            IsApplied = true;
            SetMaskVisibility(false);
            IsMaskChanged = false;
            _eraseHistoryManager.AddEraseOperationToUndoRedo();
        }

        public void Erase()
        {
            // Without a bound layer or an edit id nothing starts, so no Start status is reported
            // and drawing stays enabled.
            if (_currentLayer == null || string.IsNullOrEmpty(EditId))
            {
                return;
            }
            _processingStatusReporter.NotifyStatusChanged(ProcessingType.Erase, ProcessingStatusEnum.Start, FilterType.ToString());
            UpdateIsDrawingAllowed(false);

            // The stored state is marked as holding mask strokes only when masks persist between
            // erases and the mask was changed; with erase after each stroke the flag is always
            // false.
            _eraseHistoryManager.StoreEraseCurrentState(!_eraseAfterEachStroke && IsMaskChanged);
            CurrentEditsManager?.Erase();

            // Completion comes back through OnEraseMaskedRequested, which turns drawing on again,
            // reports End and records the erase step.
            _currentLayer.EraseMaskedRequested += OnEraseMaskedRequested;

            IsApplied = true;
            IsMaskChanged = false;
        }

        public Dictionary<string, List<IParameter>> GetModeCurrentEdit()
        {
            return CurrentEditsManager?.GetParameters();
        }

        public void SetEraseAfterEachStroke(bool eraseAfterEachStroke)
        {
            _eraseAfterEachStroke = eraseAfterEachStroke;
        }

        public bool IsEraseAfterEachStroke()
        {
            return _eraseAfterEachStroke;
        }

        internal void SetDiscardChanges(bool discardChanges)
        {
            _discardChanges = discardChanges;
        }

        private void OnEraseDustRequested(ImageInpaintStatuses status, string layerId)
        {
            // The handler detaches itself on its first call, even when the layer id does not
            // match, so each subscription handles one callback.
            _currentLayer.EraseDustRequested -= OnEraseDustRequested;

            if (_currentLayer.Id == layerId)
            {
                DustErased?.Invoke(status);
            }
        }

        private void OnEraseWiresRequested(ImageInpaintStatuses status, string layerId)
        {
            _currentLayer.EraseWiresRequested -= OnEraseWiresRequested;

            if (_currentLayer.Id == layerId)
            {
                WiresErased?.Invoke(status);
            }
        }

        private void OnEraseMaskedRequested(ImageInpaintStatuses status, string layerId)
        {
            // A callback for another layer leaves the handler on the current one, whose erase is
            // still pending.
            if (_currentLayer?.Id == layerId)
            {
                _currentLayer.EraseMaskedRequested -= OnEraseMaskedRequested;
                MaskedErased?.Invoke(status);
                _processingStatusReporter.NotifyStatusChanged(ProcessingType.Erase, ProcessingStatusEnum.End, FilterType.ToString());
                UpdateIsDrawingAllowed(true);
                _eraseHistoryManager.AddEraseOperationToUndoRedo();
            }
        }

        private void SetMaskVisibility(bool maskChanged)
        {
            MaskVisibilityChanged?.Invoke(maskChanged);
        }

        #region Erase mode
        public void ChangeEraseMode()
        {
            // Toggles the mode: ADD becomes SUBTRACT; SUBTRACT, or any other last mode, becomes
            // ADD.
            BrushModesEnum brushMode = BrushModesEnum.SUBTRACT;
            if (_lastBrushMode == BrushModesEnum.ADD)
            {
                SetBrushMode(BrushModesEnum.SUBTRACT);
            }
            else
            {
                SetBrushMode(BrushModesEnum.ADD);
                brushMode = BrushModesEnum.ADD;
            }
            RaiseEraseModeChanged(brushMode);
        }

        private void RaiseEraseModeChanged(BrushModesEnum brushMode)
        {
            EraseModeChanged?.Invoke(brushMode);
        }
        #endregion

        public override void OnEditUpdated()
        {
            EditUpdated?.Invoke();
        }

        private void UpdateEdit(string editId)
        {
            if (editId == EditId)
            {
                EditUpdated?.Invoke();
            }
        }

        #region Drawing

        private bool IsCanBrush()
        {
            // In this gate the drawing flag is checked first. Next comes any mask change. Only
            // then does the brush mode count: with no mask yet, ADD gives true and SUBTRACT gives
            // false.
            if (!_isDrawingAllowed)
                return false;

            if (IsMaskChanged)
                return true;

            return _lastBrushMode switch
            {
                BrushModesEnum.ADD => true,
                BrushModesEnum.SUBTRACT => false,
                _ => true,
            };
        }
        #endregion

        #region EraseHistoryStep handlers

        /// <summary>
        /// Before layer history step changed.
        /// </summary>
        private void OnImageHistoryStepChanging()
        {
            // Before an image history step, the layer id is saved and erase mode is finished on
            // the bound layer, so the step applies to a layer outside erase mode.
            _lastLayerId = _imageComposerStorage.CurrentImageComposer?.CurrentLayer?.Id;
            _currentLayer?.FinishEraseMode();
        }

        /// <summary>
        /// After layer history step changed.
        /// </summary>
        private void OnImageHistoryStepChanged()
        {
            var currentLayer = _imageComposerStorage.CurrentImageComposer?.CurrentLayer;
            var navigationView = _navigationManager.GetCurrentModule();

            // Erase mode is resumed only if the same layer is still current, an edit exists and
            // the Erase module is still shown. For example, a step that changes the current layer
            // leaves erase mode finished.
            if (currentLayer != null &&
                !string.IsNullOrEmpty(EditId) &&
                currentLayer.Id == _lastLayerId &&
                navigationView == NavigationToViewEnum.Erase)
            {
                currentLayer.BeginEraseModeOnLayer(EditId);
            }
        }

        private void OnLocalHistoryStepChanged(LocalHistoryStepEventArgs args)
        {
            // Only erase-specific history steps carry a mask state. Other steps leave
            // IsMaskChanged as it was but still raise EditUpdated.
            if (args is EraseHistoryStepEventArgs argsErase)
            {
                IsMaskChanged = argsErase.HasMask;
            }
            EditUpdated?.Invoke();
        }
        #endregion

        public override void SetEditModel(IEditModel editModel, ILayerModel layerModel)
        {
            // A null edit model is ignored, and the previous edit stays bound.
            if (editModel != null)
            {
                base.SetEditModel(editModel, layerModel);
                EditUpdated?.Invoke();
            }
        }

        private void UpdateIsDrawingAllowed(bool isDrawingAllowed)
        {
            _isDrawingAllowed = isDrawingAllowed;
            IsDrawingAllowedChanged?.Invoke(isDrawingAllowed);
        }
    }
}
