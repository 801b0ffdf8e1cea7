/*
 * Wraps an IComposer rendering engine for one image: it relays the engine's events to its own
 * events, keeps layer models and people layer groups that mirror the engine's layer info, and
 * turns edits into redo and undo pairs for the history service. The constructor subscribes to the
 * engine, and InitComposer must run after it to build the layers, send the first view context and
 * set _initCompleted, which WaitInitCompleteAsync waits on. Edits call DumpState, which counts in
 * _dumpCounter and asks the engine to dump; WaitUpdateStateAsync and SaveLastStateAsync wait on
 * that counter. CleanComposer removes the subscriptions, and Dispose drops the layers and disposes
 * the engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.DAM.Core.Models;
using Prism.Events;
using Common.Core;
using Common.Core.Models.Brush;
using Common.UI.Events.SystemEvents;
using Common.Core.Interfaces;
using Common.ImageProcessing.Interfaces;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Base;
using Common.Infrastructure.Common.Extensions;
using Common.ImageProcessing.Base.Parameters;
using Common.Core.Models.Image;
using Common.Core.Models.History;
using Common.Core.Interfaces.History;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using FenteNo.DAM.Core.Interfaces.Managers;
using Common.Infrastructure.ImageProcessing.Layers;
using FenteNo.DAM.Core.Managers;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;

namespace TalleLin.Core.ImageProcessing
{
    public class ImageComposer : Common.Infrastructure.ImageProcessing.Composer.IImageComposer, IDisposable, IBaseImageComposer
    {
        /// <summary>
        /// Passed with the image size to SizeHelper.GetPreviewSize in the constructor to set the
        /// engine's mask preview size.
        /// </summary>
        private const int _previewMaxSize = 40;
        /// <summary>
        /// Width and height of the square person previews asked for in GetPersonsList, 100 by 100.
        /// </summary>
        private const int _personPreviewSize = 100;
        private readonly IComposer _composer;
        private readonly IImageState _imageState;
        private readonly IRenderManager _renderManager;
        private readonly IDAMImageModel _imageModel;
        private readonly IImageOperationManager _historyService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IStateManager _stateManager;
        /// <summary>
        /// DumpState adds to this counter and WaitLastDumpState blocks on it; it is also handed to
        /// the state manager each time the engine reports a new state.
        /// </summary>
        private readonly DumpCounter _dumpCounter;
        private readonly IPerformanceLogger _logger;
        private readonly IHistoryNavigator _historyNavigator;
        private readonly ILocalHistoriesManager _localHistoriesManager;
        private readonly IProcessingStatusReporter _processingStatusReporter;
        /// <summary>
        /// Rebuilt from the engine's layer info by CreateLayers, and set to null by Dispose, which
        /// is why most reads use the null-conditional operator.
        /// </summary>
        private IList<ILayerModel> _layers = new List<ILayerModel>();
        private IReadOnlyCollection<EditGroupWithPersonalLayersModel> _peopleLayers = new List<EditGroupWithPersonalLayersModel>();
        private readonly SubscriptionToken _colorProfileChangedToken;
        /// <summary>
        /// Set from the image the engine sends in OnCropEntered.
        /// </summary>
        private ICommonImageInfo _imageInfoWithoutCrop;
        /// <summary>
        /// The model's state as of construction or the last save; SaveLastStateAsync writes only
        /// when the model's current state is a different object from this one.
        /// </summary>
        private IDBImageStateWrapper _primarilyState;
        private bool _isDrawingActive;
        private bool _isStrokeStarted;
        private bool _isCloneAndStampActive;
        /// <summary>
        /// Starts unset and is set at the end of InitComposer; nothing in this class resets it, so
        /// after the first InitComposer every wait returns at once.
        /// </summary>
        private readonly ManualResetEvent _initCompleted = new ManualResetEvent(false);
        /// <summary>
        /// Snapshot taken in GenerateDataWithoutCrop and returned by GetCurrentCropDescription,
        /// unlike GetFinalCropDescription, which asks the engine each time.
        /// </summary>
        private ICropAdjustment _cropDescription;
        /// <summary>
        /// While true, DumpState neither counts nor asks the engine to dump and returns 0.
        /// </summary>
        private bool _ignoreDumpState;
        /// <summary>
        /// Cache for BaseLayer; CreateLayers clears it so the next read searches the new list.
        /// </summary>
        private ILayerModel _baseLayer;
        /// <summary>
        /// Id of the state stored before the first of a run of presets. ApplyWhitePreset sets it
        /// only while it is null, so later presets keep the first one; it is cleared by
        /// ResetPresets, Dispose, and any state change after which the engine reports no preset
        /// uuid.
        /// </summary>
        private string _stateBeforeApplyPreset;
        /// <summary>
        /// Set by the redo of RevertToOriginalAsync to the model state that was current when the
        /// revert was recorded.
        /// </summary>
        private IDBImageStateWrapper _stateBeforeRevertToOriginal;
        /// <summary>
        /// Recomputed on every engine state change; SaveLastStateAsync uses it to choose which
        /// state to save.
        /// </summary>
        private bool _isRevertToOriginalLastAction;
        /// <summary>
        /// Nullable so RaiseCheckImageDetection computes each answer once; both stay null, and read
        /// as false, until detection has run.
        /// </summary>
        private bool? _hasSky;
        private bool? _hasPersons;
        /// <summary>
        /// Refreshed after each engine state change; redo and undo closures capture it so
        /// RestorePresetInfo can put the preset back.
        /// </summary>
        private PresetInfo _currentPresetInfo;
        /// <summary>
        /// Shared by ShutDown and ForceShutDown so only the first of them reaches the engine;
        /// afterwards GetPresetInfo returns an empty info and RaiseUpdateComposer sends nothing.
        /// </summary>
        private bool _isAlreadyShutDown;
        /// <summary>
        /// Set by StartLoadImage; until then GetPresetInfo does not ask the engine.
        /// </summary>
        private bool _loadingStarted;

        /// <summary>
        /// Reads as original when there is no model or no current state.
        /// </summary>
        public bool IsOriginalImageState => _imageModel?.CurrentState?.IsOriginal ?? true;
        /// <summary>
        /// Returns an array copy, so callers cannot change _layers through it; after Dispose it
        /// returns null.
        /// </summary>
        public IReadOnlyCollection<ILayerModel> GetLayers() => _layers?.ToArray();
        public EditGroupWithPersonalLayersModel[] GetPeopleLayers() => _peopleLayers?.ToArray();
        public ILayerModel CurrentLayer { get; private set; }
        public ICommonImageInfo ImageInfoWithoutCrop => _imageInfoWithoutCrop;
        public ILayerDetection LayerDetection { get; set; }
        public bool IsDrawingActive => _isDrawingActive;
        public bool IsCurrentLayerInRawMode => CurrentLayer?.IsLayerRaw == true;
        /// <summary>
        /// Reads as raw when there is no model.
        /// </summary>
        public bool IsImageRaw => _imageModel?.IsRaw ?? true;
        public bool IsImageTutorial => _imageModel?.IsImageTutorial ?? false;
        public int TutorialId => _imageModel?.TutorialId ?? 0;
        public string OriginalImagePath => _imageModel?.GetImagePath();
        public string ImageGuid => _imageModel?.Guid ?? string.Empty;
        public string MiplImageId { get; }
        public bool HasSky => _hasSky.HasValue && _hasSky.Value;
        public bool HasPersons => _hasPersons.HasValue && _hasPersons.Value;
        public IPresetPreviewGenerator PresetPreviewGenerator { get; set; }
        /// <summary>
        /// Lazily filled from the current layer list; when no layer has IsBaseLayer the cache stays
        /// null and the search runs again on the next read.
        /// </summary>
        public ILayerModel BaseLayer => _baseLayer ??= GetLayers().FirstOrDefault(x => x.IsBaseLayer);
        public bool IsComposerInit => BaseLayer != null;
        /// <summary>
        /// Gives 0 when there is no current layer or its id is empty, and otherwise the ISO from
        /// the engine's metadata for that layer.
        /// </summary>
        public float ISO => !string.IsNullOrEmpty(CurrentLayer?.Id) ? GetMetadata(CurrentLayer?.Id).ISO : 0f;
        public List<string> StateResources => _imageModel.StateResources;
        /// <summary>
        /// Set true by almost every edit path through SetHasChanged; nothing in this class sets it
        /// back to false after construction.
        /// </summary>
        public bool HasNewChanges { get; private set; }
        public bool IsLowResReceived { get; private set; }
        /// <summary>
        /// Most of these events are raised by the private On handlers below, each relaying the
        /// engine event of the same meaning.
        /// </summary>
        public event Action<CreatedImageState> StateChanged;
        public event Action<PresetInfo> PresetCreated;
        public event Action StateRestored;
        public event Action<ProcessingStatusEnum> PresetApplyingStatusChanged;
        public event Action<Common.Infrastructure.Events.EventArgs.RenderImageArgs> ImageDataChanged;
        public event Action<Common.Infrastructure.Events.EventArgs.RenderImageArgs> LowImageDataChanged;
        public event Action<IImageHistogram> HistogramChanged;
        public event Action<ICommonImageInfo> ColorPickerImageDataChanged;
        public event Action<IExportImageInfo> ExportRequested;
        public event Action<bool> ExportStatusRequested;
        public event Action<ICommonImageInfo> DataWithoutCropUpdated;
        public event Action<float> AutoHorizonAngleChanged;
        public event Action<IntRect> AutoCropRectChanged;
        public event Action<IReadOnlyCollection<AIMaskingObject>> AiMaskingObtained;
        public event Action<bool> LuminosityMaskInitialized;
        public event Action<bool> SmartObjectMaskInitialized;
        public event Action<IReadOnlyCollection<Person>> PersonsListUpdated;
        public event Action<IReadOnlyCollection<AIMaskingObject>> BackgroundRemovalObtained;
        public event Action<bool> HasAiObjectObtained;
        public event Action DetectionChanged;
        public event Action ImageDetectionChecked;
        public event Action ImageClassificationChanged;
        public event Action LayerReseted;
        public event Action<string> LayerEnabled;
        public event Action<string> LayerDisabled;
        public event Action<Common.Infrastructure.Events.EventArgs.CurrentLayerChangedEventArgs> CurrentLayerChanged;
        public event Action CropResultReceived;
        public event Action BackgroundRemoved;
        public event Action MaskBackgroundRemoved;
        public event Action DrawingFinished;
        public event Action<string> EditResurrect;
        public event Action<string> EditRemoved;
        public event Action CropChanged;
        public event Action ComposerReinit;

        /// <summary>
        /// Takes the image state from the render manager, so _imageState is null when no render
        /// manager is given. The engine's StateChanged subscription is removed only in Dispose,
        /// while CleanComposer removes the others.
        /// </summary>
        public ImageComposer(IComposer composer, IRenderManager renderManager, IDAMImageModel imageModel, IImageOperationManager historyService, IHistoryNavigator historyNavigator, IEventAggregator eventAggregator, IStateManager stateManager, ILocalHistoriesManager localHistoriesManager, IProcessingStatusReporter processingStatusReporter)
        {
            _logger = LoggersFactory.CreatePerformanceLogger();
            _composer = composer;
            _renderManager = renderManager;
            _imageState = renderManager?.ImageState;
            _imageModel = imageModel;
            _historyService = historyService;
            _eventAggregator = eventAggregator;
            _stateManager = stateManager;
            _historyNavigator = historyNavigator;
            _localHistoriesManager = localHistoriesManager;
            _processingStatusReporter = processingStatusReporter;
            // The token is kept so CleanComposer can unsubscribe; each payload's profile path goes
            // to the engine through OnColorProfileChanged.
            _colorProfileChangedToken = _eventAggregator.GetEvent<MonitorColorProfileChanged>()
                .Subscribe((payload) => { OnColorProfileChanged(payload.ColorProfilePath); });
            // Uses the model's width and height, or IntSize.Empty when there is no model.
            _composer.SetMaskPreviewSize(SizeHelper.GetPreviewSize(GetImageSize(), _previewMaxSize));
            MiplImageId = composer.GetMiplImageId();
            _dumpCounter = new DumpCounter();
            HasNewChanges = false;
            // Records the state at construction as the baseline for SaveLastStateAsync.
            _primarilyState = imageModel?.CurrentState;

            composer.ImageDataChanged += OnImageDataChanged;
            composer.LowImageDataChanged += OnLowImageDataChanged;
            composer.HistogramChanged += OnHistogramChanged;
            composer.StateChanged += OnStateChanged;
            composer.StateRestored += OnStateRestored;
            composer.StateReseted += OnStateReseted;
            composer.ExportRequested += OnExportRequested;
            composer.ExportStatusRequested += OnExportStatusRequested;
            composer.CropEnterRequested += OnCropEntered;
            composer.CropFinishRequested += OnCropFinished;
            composer.ColorPickerImageDataChanged += OnColorPickerImageDataChanged;
            composer.ImageDetectionChanged += OnImageDetectionChanged;
            composer.AutoHorizonAngleChanged += OnAutoHorizonAngleChanged;
            composer.AutoCropRectChanged += OnAutoCropRectChanged;
            composer.PresetCreated += OnPresetCreated;
            composer.PresetApplyingStatusChanged += OnPresetApplyingStatusChanged;
            composer.SetContextStatusChanged += OnSetContextStatusChanged;
            composer.StrokeFinished += OnStrokeFinished;
            composer.BrushRendered += OnBrushRendered;
            composer.DrawingFinished += OnDrawingFinished;
            composer.AiMaskingObtained += OnAiMaskingObtained;
            composer.HasAiObjectObtained += OnHasAiObjectObtained;
            composer.BackgroundRemoved += OnBackgroundRemoved;
            composer.BackgroundRemovalObtained += OnBackgroundRemovalObtained;
            composer.MaskBackgroundRemoved += OnMaskBackgroundRemoved;
            composer.LuminosityMaskingInitialized += OnLuminosityMaskingInitialized;
            composer.SAMPreviewsDetected += OnSmartObjectMaskInitialized;
            composer.PersonsListUpdated += OnPersonsListUpdated;
        }

        /// <summary>
        /// CurrentLayer is assigned directly, so no CurrentLayerChanged is raised for the first
        /// layer. Detection, the persons list and the first context are sent only when a base layer
        /// exists, but _initCompleted is set in every case so waiters are released.
        /// </summary>
        public void InitComposer()
        {
            if(_renderManager is not null)
                _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
            _layers = CreateLayers();
            _peopleLayers = CreatePeopleLayers();
            CurrentLayer = _layers?.FirstOrDefault();
            if (BaseLayer != null)
            {
                GetBaseLayerImageDetection();
                GetPersonsList();
                RaiseUpdateComposer();
            }
            _initCompleted.Set();
        }

        /// <summary>
        /// The flag is set after the engine call, so GetPresetInfo starts asking the engine only
        /// once loading has been started.
        /// </summary>
        public void StartLoadImage(StateSettings stateSettings, IEnumerable<string> lockedTools, bool skipDump)
        {
            _composer.StartLoadImage(stateSettings, lockedTools, skipDump);
            _loadingStarted = true;
        }

        /// <summary>
        /// More than one layer always counts as a change. With zero or one layer, any unreset edit
        /// or non-default property is a change; if there is none the answer comes from
        /// HasPeopleChanges. Example: one base layer, all edits reset, default properties and all
        /// people layers bound with no edits in the All group gives false.
        /// </summary>
        public bool IsAnyChangesExist()
        {
            var layers = GetLayers();
            if (layers.Count <= 1 && layers.Any(layer => (layer.GetEdits().Any(edit => !edit.IsReseted) || !layer.HasDefaultProperties())) == false)
            {
                return HasPeopleChanges();
            }
            return true;
        }

        /// <summary>
        /// The preset is applied at once and then recorded without execution. Example: preset A
        /// stores S0 as _stateBeforeApplyPreset; preset B then stores S1 for its own undo but
        /// leaves the marker at S0, so ResetPresets goes back to S0, before both presets.
        /// </summary>
        public void ApplyWhitePreset(string uuid, PresetSettings settings, string name, IEnumerable<string> lockedTools)
        {
            _renderManager?.RenderStarted();
            string undoStateId = _composer.StoreState();
            if(_stateBeforeApplyPreset == null)
                _stateBeforeApplyPreset = undoStateId;
            _composer.ApplyWhitePreset(settings, lockedTools);
            string redoStateId = _composer.StoreState();
            // Captured after the marker is set, so redo puts back the marker this apply saw even
            // if undo or a reset cleared it in between.
            var stateBeforePreset = _stateBeforeApplyPreset;
            Func<Task> redoAction = () =>
            {
                _stateBeforeApplyPreset = stateBeforePreset;
                RestoreState(redoStateId);
                return Task.CompletedTask;
            };
            // Undo only restores the stored state; the marker is not touched here.
            Func<Task> undoAction = () =>
            {
                RestoreState(undoStateId);
                return Task.CompletedTask;
            };
            string actionName = Common.Localizer.Helpers.TranslatorExtension.Translate("Preset") + " " + (name != null ? Common.Localizer.Helpers.TranslatorExtension.Translate(name) : null);
            _historyService.RecordActionWithoutExecute(redoAction, undoAction, actionName);
            // Rebuilds the layer list from the engine, since the applied preset changes the
            // layers' edits.
            UpdateAfterStateRestored();
            SetHasChanged();
        }

        public bool IsFirstPresetStored()
        {
            return _stateBeforeApplyPreset != null;
        }

        /// <summary>
        /// The current state is stored for undo, the marker is cleared, and the image goes back to
        /// the pre-preset state when one was stored. If no preset was applied the restore is
        /// skipped, and redo and undo then restore two stores of the same content.
        /// </summary>
        public void ResetPresets()
        {
            string undoStateId = _composer.StoreState();
            string stateBeforePreset = _stateBeforeApplyPreset;
            ResetStateBeforeApplyPresets();
            if (!string.IsNullOrEmpty(stateBeforePreset))
                RestoreState(stateBeforePreset);
            string redoStateId = _composer.StoreState();
            // Redo clears the marker after restoring, so a later preset starts a new run.
            Func<Task> redoAction = () =>
            {
                RestoreState(redoStateId);
                ResetStateBeforeApplyPresets();
                return Task.CompletedTask;
            };
            // Undo sets the marker to redoStateId, the state the reset reached, not to the id it
            // had before the reset.
            Func<Task> undoAction = () =>
            {
                RestoreState(undoStateId);
                _stateBeforeApplyPreset = redoStateId;
                return Task.CompletedTask;
            };
            SetHasChanged();
            string actionName = Common.Localizer.Helpers.TranslatorExtension.Translate("Reset Preset") ?? "";
            _historyService.RecordActionWithoutExecute(redoAction, undoAction, actionName);
            UpdateAfterStateRestored();
        }

        /// <summary>
        /// Waits for move mode and for pending dumps before storing the state, so the stored state
        /// holds every edit dumped so far. The reset itself is done by the redo handed to
        /// RecordAction; this method does not call ResetState. Undo restores the stored state and
        /// rebuilds the layers at the size read before the revert.
        /// </summary>
        public async Task RevertToOriginalAsync()
        {
            await _historyNavigator.NavigateToMoveModeAsync().FreeContext();
            await WaitUpdateStateAsync();
            string stateId = _composer.StoreState();
            // Prefers the size the render storage holds now and falls back to the model's full
            // size.
            var previousSize = _renderManager?.ImageStorage?.ImageInfo?.CurrentImageSize ?? GetImageSize();
            var currentLayer = CurrentLayer?.Id;
            // Given to redo as _stateBeforeRevertToOriginal; CheckStateBeforeRevertToOriginal
            // later compares the model's current state with it.
            var storedStateBeforeRevertToOriginal = _imageModel.CurrentState;
            Func<Task> redoAction = async () =>
            {
                await _historyNavigator.NavigateToMoveModeAsync();
                _composer.ResetState();
                _stateBeforeRevertToOriginal = storedStateBeforeRevertToOriginal;
            };
            Func<Task> undoAction = async () =>
            {
                await _historyNavigator.NavigateToMoveModeAsync();
                _composer.RestoreState(stateId);
                UpdateStateAndRaiseEvents(previousSize);
            };
            SetHasChanged();
            _historyService.RecordAction(redoAction, undoAction, Common.Localizer.Helpers.TranslatorExtension.Translate("Revert to Original"));
        }

        public async Task ApplyStateAsync(StateSettings stateSettings)
        {
            // As a revert to the original: the state before is stored for undo, and the image is
            // loaded again with the state given, its layers rebuilt and listeners told.
            await _historyNavigator.NavigateToMoveModeAsync().FreeContext();
            await WaitUpdateStateAsync();
            string stateId = _composer.StoreState();
            var previousSize = _renderManager?.ImageStorage?.ImageInfo?.CurrentImageSize ?? GetImageSize();
            // Redo reloads with no locked tools and sets the storage to the model's full size,
            // while undo puts back the size read before the change.
            Func<Task> redoAction = async () =>
            {
                await _historyNavigator.NavigateToMoveModeAsync();
                _composer.StartLoadImage(stateSettings, null, false);
                UpdateStateAndRaiseEvents(GetImageSize());
            };
            Func<Task> undoAction = async () =>
            {
                await _historyNavigator.NavigateToMoveModeAsync();
                _composer.RestoreState(stateId);
                UpdateStateAndRaiseEvents(previousSize);
            };
            SetHasChanged();
            _historyService.RecordAction(redoAction, undoAction, Common.Localizer.Helpers.TranslatorExtension.Translate("Paste Edits"));
        }

        public void CreatePreset(SavePresetSettings settings)
        {
            _composer.CreatePreset(settings);
        }

        /// <summary>
        /// True only when IsAnyChangesExist finds a change and the engine does not report that
        /// presets are the only changes.
        /// </summary>
        public bool HasChangesExceptPreset()
        {
            return IsAnyChangesExist() && !_composer.HasOnlyPresetChanges();
        }

        private void OnExportRequested(IExportImageInfo obj)
        {
            ExportRequested?.Invoke(obj);
        }

        private void OnExportStatusRequested(bool status)
        {
            ExportStatusRequested?.Invoke(status);
        }

        public void ExportCurrentImageToDNG(string path)
        {
            _composer.ExportCurrentImageToDNG(path);
        }

        private void OnColorPickerImageDataChanged(ICommonImageInfo obj)
        {
            ColorPickerImageDataChanged?.Invoke(obj);
        }

        /// <summary>
        /// Clears the BaseLayer cache first. Each call makes new LayerModel objects, so layer
        /// models held from before are no longer in _layers; null layer info gives an empty list.
        /// </summary>
        private List<ILayerModel> CreateLayers()
        {
            _baseLayer = null;
            var layers = new List<ILayerModel>();
            var layersInfo = _composer.GetLayersInfo();
            if (layersInfo != null)
            {
                foreach (var layerInfo in layersInfo)
                {
                    layers.Add(new Layers.LayerModel(layerInfo, _processingStatusReporter));
                }
            }

            return layers;
        }

        /// <summary>
        /// Each engine group becomes one model: its personal layers are tagged Personal and its
        /// group layers are keyed by their PersonGroupType. ToDictionary throws if one group holds
        /// the same key twice.
        /// </summary>
        private List<EditGroupWithPersonalLayersModel> CreatePeopleLayers()
        {
            var peopleLayers = new List<EditGroupWithPersonalLayersModel>();
            foreach(var groupLayer in _composer.GetPeopleLayers())
            {
                var personalLayers = groupLayer.PersonalLayers.Select(layer => new Layers.LayerModel(layer, "", _processingStatusReporter, PersonGroupType.Personal)).ToList();
                var peopleLayersDict = groupLayer.PeopleGroupLayers.ToDictionary(pair => pair.Key, pair => (ILayerModel)new Layers.LayerModel(pair.Value, "", _processingStatusReporter, pair.Key));
                peopleLayers.Add(new EditGroupWithPersonalLayersModel(personalLayers, peopleLayersDict));
            }
            return peopleLayers;
        }

        /// <summary>
        /// Order matters: the GL view is turned off and the storage size set before the dump, and
        /// the layers are rebuilt before ComposerReinit is raised. UpdateAfterStateRestored then
        /// builds _layers once more, and only that second pass raises CurrentLayerChanged.
        /// </summary>
        private void UpdateStateAndRaiseEvents(IntSize imageSize)
        {
            _renderManager?.SetRenderGLView(false);
            _renderManager?.ImageStorage?.SetImageSize(imageSize);
            DumpState();
            _layers = CreateLayers();
            _peopleLayers = CreatePeopleLayers();
            CurrentLayer = _layers?.FirstOrDefault();
            CleanPresetPreviewComposer();
            GetPersonsList();
            ComposerReinit?.Invoke();
            UpdateAfterStateRestored();
        }

        /// <summary>
        /// Before StartLoadImage or after a shutdown an empty PresetInfo is returned, whose uuid
        /// the callers test.
        /// </summary>
        public PresetInfo GetPresetInfo()
        {
            var presetInfo = new PresetInfo();
            if (!_isAlreadyShutDown && _loadingStarted)
            {
                presetInfo = _composer.GetPresetInfo();
            }
            return presetInfo;
        }
        /// <summary>
        /// Indices in _layers are one higher than the engine's adjustment indices. Example:
        /// sourceIdx 2 and destinationIdx 1 call the engine with 1 and 0, and the model at 2 is
        /// moved to 1; undo moves the model at 1 back to 2. The move itself is left to the redo
        /// handed to RecordAction, and the entry has no name.
        /// </summary>
        public void MoveAdjustmentLayers(int sourceIdx, int destinationIdx)
        {
            int miplSourceIdx = sourceIdx - 1;
            int miplDestinationIdx = destinationIdx - 1;
            Func<Task> redoAction = () =>
            {
                _composer.MoveAdjustmentLayers(miplSourceIdx, miplDestinationIdx);
                var layer = _layers[sourceIdx];
                _layers?.Remove(layer);
                _layers?.Insert(destinationIdx, layer);

                DumpState();
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerMoved>().Publish();
                return Task.CompletedTask;
            };
            Func<Task> undoAction = () =>
            {
                _composer.MoveAdjustmentLayers(miplDestinationIdx, miplSourceIdx);
                var layer = _layers[destinationIdx];
                _layers?.Remove(layer);
                _layers?.Insert(sourceIdx, layer);

                DumpState();
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerMoved>().Publish();
                return Task.CompletedTask;
            };
            _historyService.RecordAction(redoAction, undoAction);
        }

        /// <summary>
        /// The engine creates the layer at once; the model is added, made current and dumped before
        /// the history entry is recorded without execution.
        /// </summary>
        public void CreateLayer(string filePath, float opacity, IMiplBlendMode miplBlendMode, ScaleMode scaleMode)
        {
            var layer = _composer.CreateLayer(filePath, opacity, miplBlendMode, scaleMode);
            string layerId = layer?.Id;
            // An image layer is recorded as made at once, so it is not new: ending a drawing never
            // takes it away.
            var layerModel = new Layers.LayerModel(layer, filePath, _processingStatusReporter) { IsNewLayer = false };
            _layers?.Add(layerModel);
            // Position of the new model, used by redo to put a fresh model back at the same place.
            int layerIndex = _layers == null ? 0 : _layers.IndexOf(layerModel);
            SetCurrentLayer(layerModel);
            DumpState();
            
            // Redo makes a new LayerModel from the same engine layer, so models captured before
            // the undo are not reused.
            Func<Task> redoAction = () =>
            {
                var newLayer = new Layers.LayerModel(layer, filePath, _processingStatusReporter) { IsNewLayer = false };
                _composer.ResurrectLayer(newLayer.Id, layerIndex);
                _layers?.Insert(layerIndex, newLayer);
                DumpState();
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerAdded>().Publish();
                return Task.CompletedTask;
            };
            // When the removed layer was current, the neighbour becomes current: removed from 3,
            // the layer now at 2; removed from 0, the layer now at 1.
            Func<Task> undoAction = () =>
            {
                _composer.RemoveLayer(layerId);
                var layerToRemove = _layers?.FirstOrDefault(x => x.Id.Equals(layerId));
                int layerIndex = _layers == null ? 0 : _layers.IndexOf(layerToRemove);
                _layers?.Remove(layerToRemove);
                if (CurrentLayer.Id == layerId)
                {
                    SetCurrentLayer(_layers[layerIndex == 0 ? 1 : Math.Max(layerIndex - 1, 0)]);
                }
                DumpState();
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerRemoved>().Publish();
                return Task.CompletedTask;
            };
            SetHasChanged();
            _historyService.RecordActionWithoutExecute(redoAction, undoAction);
            _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerAdded>().Publish();
        }

        /// <summary>
        /// Layers of other mask types stay new and are handled by FinishDrawing when their drawing
        /// ends.
        /// </summary>
        public void AddAdjustmentLayer(string name, LayerMaskingType type)
        {
            var newLayer = _composer.AddAdjustmentLayer(new List<ToolDescription>(), name, type);
            string layerId = newLayer?.Id;
            var layerModel = new Layers.LayerModel(newLayer, name, _processingStatusReporter, type);
            _layers?.Add(layerModel);
            SetCurrentLayer(layerModel);
            DumpState();
            // Only these mask types go into history at creation. Other types are recorded later,
            // through SaveAdjustmentLayerToHistory, when their drawing ends with a mask.
            switch (type)
            {
                case LayerMaskingType.Luminosity:
                case LayerMaskingType.Color:
                case LayerMaskingType.Background:
                    SaveAdjustmentLayerToHistory(layerId);
                    break;
            }

            HasNewChanges = true;
            _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerAdded>().Publish();
        }

        /// <summary>
        /// When the id is not found only the change flag is set. Otherwise the index and preset
        /// state are captured now, the same model instance is reused by redo, and undo restores the
        /// captured preset info. The entry is recorded without execution because the layer already
        /// exists.
        /// </summary>
        public void SaveAdjustmentLayerToHistory(string id)
        {
            var layerModel = GetLayerById(id);
            if (layerModel == null)
            {
                HasNewChanges = true;
                return;
            }

            var layerIndex = _layers == null ? 0 : _layers.IndexOf(layerModel);
            var stateBeforePreset = _stateBeforeApplyPreset;
            var presetInfo = _currentPresetInfo;
            Func<Task> redoAction = () =>
            {
                _composer.ResurrectLayer(layerModel.Id, layerIndex);
                _layers?.Insert(layerIndex, layerModel);
                DumpState();
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerAdded>().Publish();
                return Task.CompletedTask;
            };
            Func<Task> undoAction = () =>
            {
                _composer.RemoveLayer(id);
                var layerToRemove = _layers?.FirstOrDefault(x => x.Id.Equals(id));
                int layerIndex = _layers == null ? 0 : _layers.IndexOf(layerToRemove);
                _layers?.Remove(layerToRemove);
                if (CurrentLayer.Id == id)
                {
                    SetCurrentLayer(_layers[layerIndex == 0 ? 1 : Math.Max(layerIndex - 1, 0)]);
                }
                RestorePresetInfo(presetInfo, stateBeforePreset);
                DumpState();
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerRemoved>().Publish();
                return Task.CompletedTask;
            };
            // Clears the new mark so a later FinishDrawing does not remove or save this layer
            // again.
            layerModel.ResetIsNewLayer();
            DumpState();
            _historyService.RecordActionWithoutExecute(redoAction, undoAction,
                            Common.Localizer.Helpers.TranslatorExtension.Translate("Create") + " " +
                            (layerModel?.Name != null ? Common.Localizer.Helpers.TranslatorExtension.Translate(layerModel.Name) : null));
            HasNewChanges = true;
        }

        /// <summary>
        /// The outer lookup gives undo the original index. Redo looks the layer up again, since the
        /// list may have changed between record and redo.
        /// </summary>
        public void RemoveLayer(string layerId, string layerName, bool isDiscardAction = false)
        {
            var layer = _layers?.FirstOrDefault(x => x.Id.Equals(layerId));
            int layerIndex = _layers == null ? 0 : _layers.IndexOf(layer);
            Func<Task> redoAction = () =>
            {
                var layer = _layers?.FirstOrDefault(x => x.Id.Equals(layerId));
                int layerIndex = _layers == null ? 0 : _layers.IndexOf(layer);
                // The neighbour is picked and made current before the layer leaves the list, so
                // the index still points at the old order. Example: for A, B, C, removing B
                // selects A; removing A selects B.
                int layerToSetIndx = layerIndex == 0 ? 1 : Math.Max(layerIndex - 1, 0);
                _composer.RemoveLayer(layerId);
                if (CurrentLayer.Id == layerId)
                {
                    SetCurrentLayer(_layers[layerToSetIndx]);
                }
                _layers?.Remove(layer);
                DumpState();
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerRemoved>().Publish();
                return Task.CompletedTask;
            };
            // Undo rebuilds the whole list from the engine after resurrecting, so the models are
            // new objects.
            Func<Task> undoAction = () =>
            {
                _composer.ResurrectLayer(layerId, layerIndex);
                _layers = CreateLayers();
                DumpState();
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerAdded>().Publish();
                return Task.CompletedTask;
            };
            SetHasChanged();
            string actionName = Common.Localizer.Helpers.TranslatorExtension.Translate("Delete") + " " + (layerName != null ? Common.Localizer.Helpers.TranslatorExtension.Translate(layerName) : null);

            // The discard path runs the removal here and records it only when the layer has a
            // mask, so discarding a maskless layer leaves no history entry.
            if (isDiscardAction)
            {
                redoAction.Invoke();
                if (layer != null && layer.HasMask)
                {
                    _historyService.RecordActionWithoutExecute(redoAction, undoAction, actionName);
                }
                return;
            }
            // On this path the method does not remove the layer itself; it hands redoAction to
            // RecordAction.
            _historyService.RecordAction(redoAction, undoAction, actionName);
        }

        /// <summary>
        /// Redo and undo look the layer up by id each time, so they work on whatever model holds
        /// that id then; the entry is named after the old name.
        /// </summary>
        public void SetLayerName(string layerId, string newName)
        {
            var layerModel = GetLayerById(layerId);
            string oldLayerName = layerModel.Name;
            Func<Task> redoAction = () =>
            {
                GetLayerById(layerId)?.SetName(newName);
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerRenamed>().Publish();
                DumpState();
                return Task.CompletedTask;
            };
            Func<Task> undoAction = () =>
            {
                GetLayerById(layerId)?.SetName(oldLayerName);
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerRenamed>().Publish();
                DumpState();
                return Task.CompletedTask;
            };
            SetHasChanged();
            string actionName = Common.Localizer.Helpers.TranslatorExtension.Translate("Rename") + " " +
                (oldLayerName != null ? Common.Localizer.Helpers.TranslatorExtension.Translate(oldLayerName) : null);
            _historyService.RecordAction(redoAction, undoAction, actionName);
        }

        /// <summary>
        /// The engine duplicates at once and the list is rebuilt so the copy can be found and made
        /// current; redo and undo then resurrect or remove it by its new id. The entry is recorded
        /// without execution.
        /// </summary>
        public void DuplicateLayer(string layerId, string name)
        {
            string newLayerID = _composer.DuplicateLayer(layerId);
            _layers = CreateLayers();
            var newLayer = _layers?.FirstOrDefault(x => x.Id == newLayerID);
            var layerIndex = _layers == null ? 0 : _layers.IndexOf(newLayer);
            SetCurrentLayer(newLayer);
            _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerAdded>().Publish();
            Func<Task> redoAction = () =>
            {
                _composer.ResurrectLayer(newLayerID, layerIndex);
                _layers = CreateLayers();
                DumpState();
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerAdded>().Publish();
                return Task.CompletedTask;
            };
            Func<Task> undoAction = () =>
            {
                _composer.RemoveLayer(newLayerID);
                var layerToRemove = _layers?.FirstOrDefault(x => x.Id.Equals(newLayerID));
                int layerIndex = _layers == null ? 0 : _layers.IndexOf(layerToRemove);
                _layers?.Remove(layerToRemove);
                if(CurrentLayer?.Id == newLayerID)
                {
                    SetCurrentLayer(_layers[layerIndex == 0 ? 1 : Math.Max(layerIndex - 1, 0)]);
                }
                DumpState();
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerRemoved>().Publish();
                return Task.CompletedTask;
            };
            SetHasChanged();
            _historyService.RecordActionWithoutExecute(redoAction, undoAction);
        }

        /// <summary>
        /// Works as DuplicateLayer; invert is passed to the engine and picks the history name,
        /// which uses the copy's name.
        /// </summary>
        public void DuplicateAdjustmentLayer(string layerId, bool invert)
        {
            string newLayerID = _composer.DuplicateAdjustmentLayer(layerId, invert);
            _layers = CreateLayers();
            var newLayer = _layers?.FirstOrDefault(x => x.Id == newLayerID);
            var layerIndex = _layers == null ? 0 : _layers.IndexOf(newLayer);
            SetCurrentLayer(newLayer);
            _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerAdded>().Publish();
            Func<Task> redoAction = () =>
            {
                _composer.ResurrectLayer(newLayerID, layerIndex);
                _layers = CreateLayers();
                DumpState();
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerAdded>().Publish();
                return Task.CompletedTask;
            };
            Func<Task> undoAction = () =>
            {
                _composer.RemoveLayer(newLayerID);
                var layerToRemove = _layers?.FirstOrDefault(x => x.Id.Equals(newLayerID));
                int layerIndex = _layers == null ? 0 : _layers.IndexOf(layerToRemove);
                _layers?.Remove(layerToRemove);
                if (CurrentLayer?.Id == newLayerID)
                {
                    SetCurrentLayer(_layers[layerIndex == 0 ? 1 : Math.Max(layerIndex - 1, 0)]);
                }
                DumpState();
                _eventAggregator.GetEvent<Common.Infrastructure.Events.LayersEvents.LayerRemoved>().Publish();
                return Task.CompletedTask;
            };
            SetHasChanged();
            string actionName = (invert ? Common.Localizer.Helpers.TranslatorExtension.Translate("Duplicate & Invert") : Common.Localizer.Helpers.TranslatorExtension.Translate("Duplicate")) + " " + (newLayer?.Name != null ? Common.Localizer.Helpers.TranslatorExtension.Translate(newLayer.Name) : null);
            _historyService.RecordActionWithoutExecute(redoAction, undoAction, actionName);
        }

        /// <summary>
        /// Not recorded in history; the change flag is set even when no layer has the id, while the
        /// event and dump come only when one does.
        /// </summary>
        public void DisableLayer(string layerId, string name)
        {
            SetHasChanged();
            var layer = _layers?.FirstOrDefault(x => x.Id == layerId);
            if (layer != null)
            {
                layer.Disable();
                LayerDisabled?.Invoke(layerId);
                DumpState();
            }
        }

        /// <summary>
        /// Like DisableLayer: not recorded, and the event and dump need a layer with the id.
        /// </summary>
        public void EnabledLayer(string layerId, string name)
        {
            SetHasChanged();
            var layer = _layers?.FirstOrDefault(x => x.Id == layerId);
            if (layer != null)
            {
                layer.Enable();
                LayerEnabled?.Invoke(layer.Id);
                DumpState();
            }
        }

        /// <summary>
        /// With no history parameter the value goes straight to the current layer and nothing is
        /// recorded. Otherwise this path does not set the value itself; it hands redoAction to
        /// RecordAction. Redo and undo find the layer by the id captured now, and undo also
        /// restores the preset info from before the change.
        /// </summary>
        public void SetEffectOptionalParameter(string editId, string effectName, string paramName,
            float defaultValue, object miplOptionalData, object miplOldOptionalData, HistoryEffectOptionalParameter historyParameter)
        {
            if (historyParameter == null)
            {
                CurrentLayer?.SetEffectParameter(editId, effectName, paramName, defaultValue, miplOptionalData);
                SetHasChanged();
                return;
            }
            var layerId = CurrentLayer?.Id;

            Func<Task> redoAction = () =>
            {
                GetLayerById(layerId)?.SetEffectParameter(
                    editId, effectName, paramName, defaultValue, miplOptionalData, false);
                historyParameter.UpdateDataModelAndView(editId, historyParameter.NewValue, historyParameter.NewOptionalDataInfo);
                DumpState();
                return Task.CompletedTask;
            };
            var presetInfo = _currentPresetInfo;
            var stateBeforePreset = _stateBeforeApplyPreset;
            Func<Task> undoAction = () =>
            {
                GetLayerById(layerId)?.SetEffectParameter(
                    editId,
                    effectName,
                    paramName,
                    defaultValue,
                    miplOldOptionalData, false);
                historyParameter.UpdateDataModelAndView(editId, historyParameter.OldValue, historyParameter.OldOptionalDataInfo);
                RestorePresetInfo(presetInfo, stateBeforePreset);
                DumpState();
                return Task.CompletedTask;
            };

            _historyService.RecordAction(redoAction, undoAction,
                historyParameter.Name);
            SetHasChanged();
        }

        /// <summary>
        /// Searches the main layers first, then every personal and group layer of the people
        /// groups; gives null when no layer has the id.
        /// </summary>
        public ILayerModel GetLayerById(string id)
        {
            var layer = _layers?.FirstOrDefault(x => x.Id == id);
            if (layer == null)
            {
                layer = _peopleLayers?.SelectMany(group => group.PersonalLayers.Concat(group.PeopleGroupLayers.Values)).FirstOrDefault(l => l.Id == id);
            }
            return layer;
        }

        /// <summary>
        /// A layer bound at record time is unbound by redo before the value is set and bound again
        /// by undo. Redo sets newValue and undo sets OldMiplValue in the layer, while the view gets
        /// the visual values. EffectUpdated is published before recording.
        /// </summary>
        public void SetEffectParameter(string editId, string effectName, string paramName, float newValue, HistoryEffectParameter historyParameter)
        {
            SetHasChanged();
            if (historyParameter == null)
            {
                CurrentLayer?.SetEffectParameter(editId, effectName, paramName, newValue);
                return;
            }
            var layerId = CurrentLayer?.Id;
            var isLayerBinded = CurrentLayer?.IsBinded ?? false;

            Func<Task> redoAction = () =>
            {
                var layer = GetLayerById(layerId);
                if(isLayerBinded)
                    layer?.Unbind();
                layer?.SetEffectParameter(editId, effectName, paramName, newValue, null, false);
                historyParameter.UpdateDataModelAndView(editId, historyParameter.NewVisualValue);
                DumpState();
                return Task.CompletedTask;
            };
            var presetInfo = _currentPresetInfo;
            var stateBeforePreset = _stateBeforeApplyPreset;
            Func<Task> undoAction = () =>
            {
                var layer = GetLayerById(layerId);
                if (isLayerBinded)
                    layer?.Bind();
                layer?.SetEffectParameter(editId, effectName, paramName, historyParameter.OldMiplValue, null, false);
                historyParameter.UpdateDataModelAndView(editId, historyParameter.OldVisualValue);
                RestorePresetInfo(presetInfo, stateBeforePreset);
                DumpState();
                return Task.CompletedTask;
            };
            _eventAggregator.GetEvent<Common.Infrastructure.Events.ChecklistEvents.EffectUpdated>()
                .Publish(new Common.Infrastructure.Events.EventArgs.EffectUpdatedArgs(effectName, paramName));
            _historyService.RecordAction(redoAction, undoAction, historyParameter.Name);
        }

        /// <summary>
        /// Same pattern as SetEffectParameter without the binding step; undo writes OldParameters
        /// to both the layer and the view.
        /// </summary>
        public void SetEffectParameters(string editId, List<Tuple<string, string, float>> parameters, HistoryEffectParameters historyParameter)
        {
            SetHasChanged();
            if (historyParameter == null)
            {
                CurrentLayer?.SetEffectParameters(editId, parameters);
                return;
            }
            var layerId = CurrentLayer?.Id;
            Func<Task> redoAction = () =>
            {
                GetLayerById(layerId)?.SetEffectParameters(editId, parameters, false);
                historyParameter.UpdateDataModelAndView(editId, historyParameter.NewParameters);
                DumpState();
                return Task.CompletedTask;
            };
            var presetInfo = _currentPresetInfo;
            var stateBeforePreset = _stateBeforeApplyPreset;
            Func<Task> undoAction = () =>
            {
                GetLayerById(layerId)?.SetEffectParameters(editId, historyParameter.OldParameters, false);
                historyParameter.UpdateDataModelAndView(editId, historyParameter.OldParameters);
                RestorePresetInfo(presetInfo, stateBeforePreset);
                DumpState();
                return Task.CompletedTask;
            };
            _historyService.RecordAction(redoAction, undoAction, historyParameter.Name);
        }

        /// <summary>
        /// Acts on CurrentLayer. The edit's state is stored before the reset so undo can return to
        /// it, and a bound layer is unbound first so the reset applies to it.
        /// </summary>
        public void ResetEdit(string layerId, string editId, Action<string> updateFilter, string name)
        {
            SetHasChanged();
            string oldEditStateId = CurrentLayer?.StoreEdit(editId);
            var isLayerBinded = CurrentLayer?.IsBinded ?? false;
            if (isLayerBinded)
                CurrentLayer?.Unbind();
            CurrentLayer?.ResetEdit(editId, false);
            string historyActionName = Common.Localizer.Helpers.TranslatorExtension.Translate("Reset") + " " + (name != null ? Common.Localizer.Helpers.TranslatorExtension.Translate(name) : null);
            RecordRestoreEdit(editId, oldEditStateId, isLayerBinded, updateFilter, historyActionName);
        }

        /// <summary>
        /// oldState comes from the caller and newState is stored now, as is the new preset info,
        /// while the old preset info is the one taken at the last state change. For a discard the
        /// two actions swap roles, so the entry's redo puts back the old crop.
        /// </summary>
        public void RecordCropApply(Action<ICropAdjustment, ICropAdjustment, double, int, int> cropImageAction,
                                    ICropAdjustment newCropAdjustment, ICropAdjustment oldCropAdjustment,
                                    string layerId, string editId, string oldState,
                                    int newAngle, int oldAngle, double newPixelToUnitRatio, double initialPixelToUnitRatio, bool isDiscardChanges)
        {
            SetHasChanged();
            var layer = GetLayerById(layerId);
            var presetInfoOld = _currentPresetInfo;
            var stateBeforePreset = _stateBeforeApplyPreset;
            string newState = layer?.StoreEdit(editId);
            var presetInfoNew = GetPresetInfo();
            Func<Task> redoAction = () =>
            {
                GetLayerById(layerId)?.RestoreEditAsync(editId, newState);
                RestorePresetInfo(presetInfoNew, stateBeforePreset);
                // The crop action gets the adjustment to apply, the one it replaces, a
                // pixel-to-unit ratio and the angle pair from old to new; undo passes the same
                // values the other way round.
                cropImageAction?.Invoke(newCropAdjustment, oldCropAdjustment, initialPixelToUnitRatio, oldAngle, newAngle);
                return Task.CompletedTask;
            };
            Func<Task> undoAction = () =>
            {
                GetLayerById(layerId)?.RestoreEditAsync(editId, oldState);
                RestorePresetInfo(presetInfoOld, stateBeforePreset);
                cropImageAction?.Invoke(oldCropAdjustment, newCropAdjustment, newPixelToUnitRatio, newAngle, oldAngle);
                return Task.CompletedTask;
            };
            string historyActionName = Common.Localizer.Helpers.TranslatorExtension.Translate(isDiscardChanges ? "Discard" : "Apply") + " " + Common.Localizer.Helpers.TranslatorExtension.Translate("Crop");

            if (isDiscardChanges)
                _historyService.RecordAction(undoAction, redoAction, historyActionName);
            else
                _historyService.RecordAction(redoAction, undoAction, historyActionName);
        }

        /// <summary>
        /// Nothing is recorded when editId is empty. The new edit state is stored now, and undo
        /// restores the state passed in; RestoreEditAsync does nothing for an empty state id.
        /// </summary>
        private void RecordRestoreEdit(string editId, string oldEditStateId, bool isLayerBinded, Action<string> updateFilter, string historyActionName)
        {
            SetHasChanged();
            var layerId = CurrentLayer?.Id;
            if (!string.IsNullOrEmpty(editId))
            {
                string newStateId = CurrentLayer?.StoreEdit(editId);
                Func<Task> redoAction = () =>
                {
                    var layer = GetLayerById(layerId);
                    if (isLayerBinded)
                        layer.Unbind();
                    return RestoreEditAsync(layer, editId, newStateId, updateFilter);
                };
                var presetInfo = _currentPresetInfo;
                var stateBeforePreset = _stateBeforeApplyPreset;
                Func<Task> undoAction = () =>
                {
                    var layer = GetLayerById(layerId);
                    if (isLayerBinded)
                        layer.Bind();
                    RestorePresetInfo(presetInfo, stateBeforePreset);
                    return RestoreEditAsync(layer, editId, oldEditStateId, updateFilter);
                };
                // While a local history runs, the pair goes there without a name, and the returned
                // tasks are not awaited.
                if (_localHistoriesManager.IsLocalHistoryStarted)
                {
                    _localHistoriesManager.RecordAction(
                        () => { redoAction.Invoke(); },
                        () => { undoAction.Invoke(); });
                }
                else
                {
                    _historyService.RecordActionWithoutExecute(redoAction, undoAction, historyActionName);
                }
            }
        }

        /// <summary>
        /// Needs both a current layer and an edit id. The edit is stored fully; for a discard the
        /// actions swap roles so redo goes back to the old state.
        /// </summary>
        public void RecordRestoreEditFully(string editId, string oldEditStateId, bool discardChanges, Action<string> updateFilter, string editName)
        {
            SetHasChanged();
            var layerId = CurrentLayer?.Id;
            if (!string.IsNullOrEmpty(layerId) && !string.IsNullOrEmpty(editId))
            {
                string newStateId = CurrentLayer.StoreEditFully(editId);
                Func<Task> redoAction = async () =>
                {
                    await GetLayerById(layerId)?.RestoreEditFullyAsync(editId, newStateId);
                    DumpState();
                    updateFilter?.Invoke(editId);
                };
                Func<Task> undoAction = async () =>
                {
                    await GetLayerById(layerId)?.RestoreEditFullyAsync(editId, oldEditStateId);
                    DumpState();
                    updateFilter?.Invoke(editId);
                };
                string historyActionName = Common.Localizer.Helpers.TranslatorExtension.Translate(discardChanges ? "Discard" : "Apply") + " " + (editName != null ? Common.Localizer.Helpers.TranslatorExtension.Translate(editName) : null);
                DumpState();
                if (discardChanges)
                {
                    _historyService.RecordActionWithoutExecute(undoAction, redoAction, historyActionName);
                }
                else
                {
                    _historyService.RecordActionWithoutExecute(redoAction, undoAction, historyActionName);
                }
            }
        }

        /// <summary>
        /// Not recorded in history; LayerReseted is raised even for a null layer.
        /// </summary>
        public void ResetLayer(ILayerModel layer)
        {
            SetHasChanged();
            if (layer != null)
            {
                layer.ResetEdits();
            }
            LayerReseted?.Invoke();
        }

        /// <summary>
        /// An empty id gives a default ImgMetadata without asking the engine.
        /// </summary>
        public ImgMetadata GetMetadata(string layerId)
        {
            var metadata = new ImgMetadata();
            if (!string.IsNullOrEmpty(layerId))
            {
                metadata = _composer.GetMetadata(layerId);
            }
            return metadata;
        }

        public IntSize GetImageSize()
        {
            return _imageModel == null ? IntSize.Empty : new IntSize(_imageModel.Width, _imageModel.Height);
        }

        /// <summary>
        /// Used as the change flag handed to the state manager. Example: one layer, all edits
        /// reset, default properties, no people changes and a crop with angle 0 and an empty rect
        /// gives false; the same with angle 2 gives true.
        /// </summary>
        private bool HasChanges()
        {
            var layers = GetLayers();
            if (layers.Count > 1)
            {
                return true;
            }
            var activeLayer = layers.First();
            return activeLayer.GetEdits().Any(edit => !edit.IsReseted) || !activeLayer.HasDefaultProperties() || HasPeopleChanges()
                || GetFinalCropDescription() is { } crop && (crop.CropAngle != 0 || !crop.CropRect.Size.IsEmpty);
        }

        /// <summary>
        /// A group with any unbound personal layer, or any unbound group layer other than All,
        /// counts as changed. When all are bound, the answer is whether the All layer of any group
        /// has an unreset edit.
        /// </summary>
        private bool HasPeopleChanges()
        {
            var layersGroups = GetPeopleLayers();
            return layersGroups.Any(group =>
            {
                if (!group.PersonalLayers.Any(layer => !layer.IsBinded) &&
                    !group.PeopleGroupLayers.Where(x => x.Key != PersonGroupType.All).Any(layer => !layer.Value.IsBinded))
                {
                    return layersGroups.Any(e =>
                        e.PeopleGroupLayers.Where(x => x.Key == PersonGroupType.All).FirstOrDefault().Value.GetEdits().Any(y => !y.IsReseted));
                }
                return true;
            });
        }

        private void OnColorProfileChanged(string profile)
        {
            _composer.SetColorProfile(profile);
        }

        /// <summary>
        /// With no listener both images are disposed here; with a listener they are passed on with
        /// the image guid.
        /// </summary>
        private void OnImageDataChanged(ICommonImageInfo imageInfo, ICommonImageInfo compareImage)
        {
            if (_composer != null)
            {
                _logger.WriteRenderHighLogEnd();
                if (ImageDataChanged != null)
                {
                    var args = new Common.Infrastructure.Events.EventArgs.RenderImageArgs(_imageModel?.Guid, imageInfo, compareImage);
                    ImageDataChanged?.Invoke(args);
                }
                else
                {
                    imageInfo?.Dispose();
                    compareImage?.Dispose();
                }
            }
        }

        /// <summary>
        /// Checks the first-frame case before setting IsLowResReceived, so only the first low-res
        /// frame can trigger it; images are disposed when nobody listens.
        /// </summary>
        private void OnLowImageDataChanged(ICommonImageInfo imageInfo, ICommonImageInfo compareInfo)
        {
            if (_composer != null)
            {
                RaiseFirstLowResLoaded(imageInfo);
                IsLowResReceived = true;
                _logger.WriteRenderLowLogEnd();
                if (LowImageDataChanged != null)
                {
                    var args = new Common.Infrastructure.Events.EventArgs.RenderImageArgs(_imageModel?.Guid, imageInfo, compareInfo);
                    LowImageDataChanged?.Invoke(args);
                }
                else
                {
                    imageInfo?.Dispose();
                    compareInfo?.Dispose();
                }
            }
        }

        /// <summary>
        /// Only for the first low-res frame, before any change in this session, of a saved state
        /// that is not the original; the notice runs on the thread pool and is not awaited.
        /// </summary>
        private void RaiseFirstLowResLoaded(ICommonImageInfo imageInfo)
        {
            if (!IsLowResReceived && !HasNewChanges && _imageModel.CurrentState != null && !_imageModel.CurrentState.IsOriginal)
            {
                Task.Run(() => _stateManager.RaiseStateLoaded(imageInfo, _imageModel, _imageModel.CurrentState)).FreeContext();
            }
        }

        private void OnHistogramChanged(IImageHistogram imageHistogram)
        {
            if (_composer != null)
            {
                HistogramChanged?.Invoke(imageHistogram);
            }
        }

        /// <summary>
        /// The handler returns at once and the work runs on the thread pool. The revert flag is set
        /// before the state is saved, the preset marker is checked after it, and StateChanged is
        /// raised from the pool thread.
        /// </summary>
        private void OnStateChanged(CreatedImageState state)
        {
            Task.Run(async () =>
            {
                CheckStateBeforeRevertToOriginal();
                await _stateManager.SetImageStateAsync(state, GetFinalCropDescription(), _imageModel, _dumpCounter, HasChanges());
                CheckStateBeforeApplyPresets();
                StateChanged?.Invoke(state);
            });
        }

        /// <summary>
        /// Rebuilds at the model's full size; StateRestored is raised inside
        /// UpdateAfterStateRestored and again here.
        /// </summary>
        private void OnStateReseted()
        {
            var imageSize = GetImageSize();
            UpdateStateAndRaiseEvents(imageSize);
            StateRestored?.Invoke();
        }

        private void OnStateRestored(ProcessingStatusEnum status)
        {
            _processingStatusReporter.NotifyStatusChanged(ProcessingType.Restore, status);
        }

        private void OnPresetCreated(PresetInfo info)
        {
            PresetCreated?.Invoke(info);
        }

        private void OnPresetApplyingStatusChanged(ProcessingStatusEnum status)
        {
            _processingStatusReporter.NotifyStatusChanged(ProcessingType.ApplyingPreset, status);
            PresetApplyingStatusChanged?.Invoke(status);
        }
        private void OnSetContextStatusChanged(ProcessingStatusEnum status)
        {
            _processingStatusReporter.NotifyStatusChanged(ProcessingType.Composer, status);
        }

        private void OnStrokeFinished()
        {
            _logger?.WriteLogEnd("MPPerformanceToolsModeBrushMaskStrokeMark");
        }

        private void OnBrushRendered()
        {
            _logger?.WriteLogEnd("MPPerformanceToolsModeBrushRenderStrokeMark");
        }
        /// <summary>
        /// Removes the subscriptions added in the constructor and InitComposer, except the engine's
        /// StateChanged, which Dispose removes.
        /// </summary>
        public void CleanComposer()
        {
            if(_renderManager is not null)
                _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _composer.ImageDataChanged -= OnImageDataChanged;
            _composer.LowImageDataChanged -= OnLowImageDataChanged;
            _composer.HistogramChanged -= OnHistogramChanged;
            _composer.ExportRequested -= OnExportRequested;
            _composer.ExportStatusRequested -= OnExportStatusRequested;
            _composer.CropEnterRequested -= OnCropEntered;
            _composer.CropFinishRequested -= OnCropFinished;
            _composer.ColorPickerImageDataChanged -= OnColorPickerImageDataChanged;
            _composer.ImageDetectionChanged -= OnImageDetectionChanged;
            _composer.AutoHorizonAngleChanged -= OnAutoHorizonAngleChanged;
            _composer.AutoCropRectChanged -= OnAutoCropRectChanged;
            _composer.AiMaskingObtained -= OnAiMaskingObtained;
            _composer.HasAiObjectObtained -= OnHasAiObjectObtained;
            _composer.BackgroundRemoved -= OnBackgroundRemoved;
            _composer.BackgroundRemovalObtained -= OnBackgroundRemovalObtained;
            _composer.MaskBackgroundRemoved -= OnMaskBackgroundRemoved;
            _composer.StateRestored -= OnStateRestored;
            _composer.StateReseted -= OnStateReseted;
            _composer.PresetCreated -= OnPresetCreated;
            _composer.PresetApplyingStatusChanged -= OnPresetApplyingStatusChanged;
            _composer.SetContextStatusChanged -= OnSetContextStatusChanged;
            _composer.StrokeFinished -= OnStrokeFinished;
            _composer.BrushRendered -= OnBrushRendered;
            _composer.DrawingFinished -= OnDrawingFinished;
            _composer.LuminosityMaskingInitialized -= OnLuminosityMaskingInitialized;
            _composer.SAMPreviewsDetected -= OnSmartObjectMaskInitialized;
            _composer.PersonsListUpdated -= OnPersonsListUpdated;
            _eventAggregator.GetEvent<MonitorColorProfileChanged>().Unsubscribe(_colorProfileChangedToken);
        }
        /// <summary>
        /// Disposes each layer model and drops the lists, so later GetLayers calls return null; the
        /// engine is disposed last.
        /// </summary>
        public void Dispose()
        {
            _composer.StateChanged -= OnStateChanged;
            _layers?.ForEachNullSafe(x => x.Dispose());
            _layers?.Clear();
            _layers = null;
            _peopleLayers = null;
            CurrentLayer = null;
            ResetStateBeforeApplyPresets();
            _composer?.Dispose();
        }

        /// <summary>
        /// Compares references, so passing the current layer raises nothing.
        /// </summary>
        public void SetCurrentLayer(ILayerModel layer)
        {
            if (layer != CurrentLayer)
            {
                ILayerModel prevLayer = CurrentLayer;
                CurrentLayer = layer;
                var args = new Common.Infrastructure.Events.EventArgs.CurrentLayerChangedEventArgs()
                {
                    PreviousLayer = prevLayer,
                    CurrentLayer = layer
                };
                CurrentLayerChanged?.Invoke(args);
            }
        }

        /// <summary>
        /// GetImageDetection sets LayerDetection to null before asking, so null means no result
        /// yet.
        /// </summary>
        private void OnImageDetectionChanged(ILayerDetection newDetection)
        {
            LayerDetection = newDetection;
            DetectionChanged?.Invoke();
        }

        private void OnAutoHorizonAngleChanged(float angle)
        {
            AutoHorizonAngleChanged?.Invoke(angle);
        }

        private void OnAutoCropRectChanged(IntRect cropRect)
        {
            AutoCropRectChanged?.Invoke(cropRect);
        }

        private void OnAiMaskingObtained(IReadOnlyCollection<AIMaskingObject> maskingObjects)
        {
            AiMaskingObtained?.Invoke(maskingObjects);
        }

        private void OnBackgroundRemovalObtained(IReadOnlyCollection<AIMaskingObject> maskingObjects)
        {
            BackgroundRemovalObtained?.Invoke(maskingObjects);
        }

        private void OnHasAiObjectObtained(bool hasAiObject)
        {
            HasAiObjectObtained?.Invoke(hasAiObject);
        }

        /// <summary>
        /// A change in the render manager's image state sends a fresh view context to the engine.
        /// </summary>
        private void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            RaiseUpdateComposer();
        }

        private void OnBackgroundRemoved()
        {
            BackgroundRemoved?.Invoke();
        }

        private void OnMaskBackgroundRemoved()
        {
            MaskBackgroundRemoved?.Invoke();
        }

        private void OnLuminosityMaskingInitialized(bool status)
        {
            LuminosityMaskInitialized?.Invoke(status);
        }

        private void OnSmartObjectMaskInitialized(bool status)
        {
            SmartObjectMaskInitialized?.Invoke(status);
        }
        private void OnPersonsListUpdated(IReadOnlyCollection<Person> persons)
        {
            PersonsListUpdated?.Invoke(persons);
        }

        #region Implementaion of IImageComposer

        public bool IsRenderVisibleRect(IntRect renderRect)
        {
            return _imageState == null ? false : _imageState.GetVisibleImageRect() == renderRect;
        }

        /// <summary>
        /// Builds the context from the visible image rect and the zoomed size for it.
        /// </summary>
        private ImageContext GetMoveContext()
        {
            var roi = _imageState.GetVisibleImageRect();
            var imageSize = _imageState.GetZoomImageSize(roi.Size);
            var originRoi = new IntRect(roi.X, roi.Y, roi.Width, roi.Height);
            var originImageSize = new IntSize(imageSize.Width, imageSize.Height);
            return new ImageContext(originImageSize, originRoi);
        }

        /// <summary>
        /// Returns the counter's value, or 0 while dumps are stopped.
        /// </summary>
        public int DumpState(bool isNeedSave = false)
        {
            int dumpCounter = 0;
            if (!_ignoreDumpState)
            {
                dumpCounter = _dumpCounter.AddDumpState(isNeedSave);
                MiplDumpState();
            }

            return dumpCounter;
        }

        /// <summary>
        /// Dumps at once, so changes made while dumps were stopped are written.
        /// </summary>
        public void StartDumpStates()
        {
            _ignoreDumpState = false;
            DumpState();
        }

        public void StopDumpStates()
        {
            _ignoreDumpState = true;
        }

        private void MiplDumpState()
        {
            _composer.DumpState();
        }

        public void CancelRender()
        {
            _composer.CancelRender();
        }

        public void ForceShutDown()
        {
            if (!_isAlreadyShutDown)
            {
                _isAlreadyShutDown = true;
                _composer.ForceShutDown();
            }
        }

        /// <summary>
        /// The blocking wait runs on the thread pool so the caller is not blocked.
        /// </summary>
        public Task WaitUpdateStateAsync()
        {
            return Task.Run(() => _dumpCounter.WaitLastDumpState());
        }

        /// <summary>
        /// Waits for pending dumps only once a low-res frame has arrived. When the model's state
        /// has changed since the baseline, it saves the state stored before a revert if the revert
        /// was the last action, otherwise the baseline, and then makes the current state the new
        /// baseline.
        /// </summary>
        public async Task SaveLastStateAsync()
        {
            if (IsLowResReceived)
            {
                await Task.Run(() => _dumpCounter.WaitLastDumpState()).FreeContext();
            }

            if (_primarilyState != _imageModel.CurrentState)
            {
                _imageModel.SaveImageState(_isRevertToOriginalLastAction ? _stateBeforeRevertToOriginal : _primarilyState);
                _primarilyState = _imageModel.CurrentState;
            }
        }

        public void UpdateSavedImageState()
        {
            _primarilyState = _imageModel.CurrentState;
        }

        public string StoreState()
        {
            return _composer.StoreState();
        }

        public void RestoreState(string stateId)
        {
            _composer.RestoreState(stateId);
            UpdateAfterStateRestored();
        }

        /// <summary>
        /// Nothing is sent after a shutdown or for an invalid context, for example a visible rect
        /// of width 0. Until the first low-res frame arrives, a Processing restore status is
        /// reported before the context goes to the engine.
        /// </summary>
        public void RaiseUpdateComposer()
        {
            var context = GetMoveContext();
            if (!_isAlreadyShutDown && IsContextCorrect(context))
            {
                if (!IsLowResReceived)
                {
                    OnStateRestored(ProcessingStatusEnum.Processing);
                }

                _composer.SetContext(context);
            }
        }

        /// <summary>
        /// The flag lets FinishDrawing act only after a drawing has begun.
        /// </summary>
        public void BeginDrawingForLayer(string layerId)
        {
            _isDrawingActive = true;
            _composer.BeginDrawingForLayer(layerId);
        }

        public void BeginDrawingForEdit(string editId, string layerId)
        {
            _isDrawingActive = true;
            _composer.BeginDrawingForEdit(editId, layerId);
        }

        public void BeginDrawingForEffectMask(string editId, string layerId, int effectMaskID = 0)
        {
            _isDrawingActive = true;
            _composer.BeginDrawingForEffectMask(editId, layerId, effectMaskID);
        }

        /// <summary>
        /// After the engine finishes, the first layer still marked new decides the outcome: without
        /// a mask it is removed through the discard path, so no history entry remains; with a mask
        /// it is saved to history.
        /// </summary>
        public void FinishDrawing()
        {
            if (_isDrawingActive)
            {
                _isDrawingActive = false;
                _composer.FinishDrawing();
                var newLayer = _layers?.FirstOrDefault(x => x.IsNewLayer);
                if (newLayer != null && !newLayer.HasMask)
                {
                    RemoveLayer(newLayer.Id, newLayer.Name, true);
                }
                else if (newLayer != null)
                {
                    // A new layer that ends drawing with a mask is recorded as made, and is new no
                    // more.
                    SaveAdjustmentLayerToHistory(newLayer.Id);
                }
            }
        }

        /// <summary>
        /// The dump is skipped for the base layer and also when there is no current layer, since
        /// the null-conditional comparison is then false.
        /// </summary>
        private void OnDrawingFinished()
        {
            CurrentLayer?.ClearEditsCache();
            DrawingFinished?.Invoke();

            if(CurrentLayer?.IsBaseLayer == false)
                DumpState();
        }

        /// <summary>
        /// The flag makes FinishStroke reach the engine only once per started stroke.
        /// </summary>
        public void StartStroke()
        {
            _isStrokeStarted = true;
            _composer.StartStroke();
        }

        public void Stroke(Offset point, RoundBrushSettings brushSetting)
        {
            _composer.Stroke(point, brushSetting);
        }

        public void FinishStroke()
        {
            if (_isStrokeStarted)
            {
                _isStrokeStarted = false;
                _composer.FinishStroke();
            }
        }

        public void SetBrushMode(BrushModesEnum mode)
        {
            _composer.SetBrushMode(mode);
        }

        public string ClearMask()
        {
            return _composer.ClearMask();
        }

        public string FillMask()
        {
            return _composer.FillMask();
        }

        public string InvertMask()
        {
            return _composer.InvertMask();
        }
        /// <summary>
        /// Ignored unless a drawing is active.
        /// </summary>
        public void SetShowMask(bool isShowMask)
        {
            if (IsDrawingActive)
            {
                _composer.SetShowMask(isShowMask);
            }
        }

        public void CopyMask()
        {
            _composer.CopyMask();
        }

        public void PasteMask()
        {
            _composer.PasteMask();
        }

        public void AppendRadialGradient(Offset point, float rotation, float innerRadius, float outerRadius, float aspectRatio, bool invert, bool applyToPreview, bool subtract)
        {
            _composer.AppendRadialGradient(point, rotation, innerRadius, outerRadius, aspectRatio, invert, applyToPreview, subtract);
        }

        public void AppendGradient(float blend, Offset point, float rotation, bool applyToPreview, bool subtract)
        {
            _composer.AppendGradient(blend, point, rotation, applyToPreview, subtract);
        }

        public void AppendLuminosity(LuminositySettings settings, bool applyToPreview)
        {
            _composer.AppendLuminosity(settings, applyToPreview);
        }

        public void AppendMaskToAdjustmentLayer(string layerId, LayerMaskingType type, bool subtract)
        {
            _composer.AppendMaskToAdjustmentLayer(layerId, type, subtract);
        }

        public void ResetLuminosity()
        {
            _composer.ResetLuminosityMask();
        }

        public void InitLuminosityMasking()
        {
            _composer.InitLuminosityMasking();
        }

        /// <summary>
        /// The edit is set on CurrentLayer, while the engine gets the layerId passed in.
        /// </summary>
        public void BeginCloneAndStampModeOnLayer(string layerId, string editId)
        {
            CurrentLayer.SetCurrentEdit(editId);
            _isCloneAndStampActive = true;
            _composer.BeginCloneAndStampModeOnLayer(layerId);
        }

        public void SetClonePoint(Offset clonePoint)
        {
            _composer.SetClonePoint(clonePoint);
        }

        public void SetStampPoint(Offset stampPoint)
        {
            _composer.SetStampPoint(stampPoint);
        }

        public void Preview(Offset point, RoundBrushSettings brushSettings)
        {
            _composer.Preview(point, brushSettings);
        }

        public void CancelPreview()
        {
            _composer.CancelPreview();
        }

        /// <summary>
        /// The flag is cleared before the engine call, so the mode counts as ended even if that
        /// call throws.
        /// </summary>
        public void FinishCloneAndStampMode()
        {
            try
            {
                if (_isCloneAndStampActive)
                {
                    CurrentLayer?.ClearEditsCache();
                    _isCloneAndStampActive = false;
                    _composer.FinishCloneAndStampMode();
                }
            }
            catch
            {
                //Don't worry about it
            }
        }

        public void StartDetectSAMPreview()
        {
            _composer.StartDetectSAMPreview();
        }

        public void FinishSAMPreviewMode()
        {
            _composer.FinishSAMPreviewMode();
        }

        public void ToggleObjectAtPoint(Offset point)
        {
            _composer.ToggleObjectAtPoint(point);
        }

        public void PreviewObjectAtPoint(Offset point)
        {
            _composer.PreviewObjectAtPoint(point);
        }

        public void CancelMaskingPreview()
        {
            _composer.CancelMaskingPreview();
        }

        public void ObtainAiMasking()
        {
            _composer.ObtainAiMaskingObjects();
        }

        public void HasAiObject(AIMaskingObject maskingObject)
        {
            _composer.HasAiObject(maskingObject);
        }

        public void AddObjectMask(AIMaskingObject maskingObject)
        {
            _composer.AddObjectMask(maskingObject);
        }

        public void TakeAwayObjectMask(AIMaskingObject maskingObject)
        {
            _composer.TakeAwayObjectMask(maskingObject);
        }

        public void RemoveBackgroundForObject(AIMaskingObject maskingObject)
        {
            _composer.RemoveBackgroundForObject(maskingObject);
        }

        public void SetRefinementMode(RefinementMode mode)
        {
            _composer.SetRefinementMode(mode);
        }

        public void SetTransparentBackground(bool isTransparent)
        {
            _composer.SetTransparentBackground(isTransparent);
        }

        public void StartBackgroundRemovalPreview()
        {
            _composer.StartBackgroundRemovalPreview();
        }

        public void RemoveBackgroundForMask()
        {
            _composer.RemoveBackgroundForMask();
        }

        /// <summary>
        /// The blocking wait on _initCompleted runs on the thread pool.
        /// </summary>
        public async Task WaitInitCompleteAsync()
        {
            await Task.Run(() => _initCompleted.WaitOne());
        }

        /// <summary>
        /// Always makes the first layer current and raises CurrentLayerChanged when anyone listens,
        /// since the rebuilt list holds new objects.
        /// </summary>
        private void UpdateLayers()
        {
            var prevLayer = CurrentLayer;
            _layers = CreateLayers();
            CurrentLayer = _layers?.FirstOrDefault();
            if(CurrentLayerChanged != null)
            {
                var args = new Common.Infrastructure.Events.EventArgs.CurrentLayerChangedEventArgs()
                {
                    PreviousLayer = prevLayer,
                    CurrentLayer = CurrentLayer
                };
                CurrentLayerChanged?.Invoke(args);
            }

        }

        public void BeginCompareBlindMode()
        {
            _composer.BeginCompareBlindMode();
        }

        public void FinishCompareBlindMode()
        {
            _composer.FinishCompareBlindMode();
        }

        public void GenerateDataForExport(IntSize size, bool saveTransparency)
        {
            _composer.GenerateDataForExport(size, saveTransparency);
        }

        public Dictionary<string, List<IParameter>> GetToolParameters(string layerId, ToolDescription toolDescription)
        {
            return _composer.GetToolParameters(layerId, toolDescription);
        }

        public TemperatureTint GetWhiteBalanceForPickedPoint(string layerId, IntPoint point)
        {
            return _composer.GetWhiteBalanceForPickedPoint(layerId, point);
        }

        public LuminositySettings CalculateLuminosityBrackets(string layerId, IntPoint point)
        {
            return _composer.CalculateLuminosityBrackets(layerId, point);
        }

        public void GenerateDataForPartialImage(string layerId, IntSize size, IntPoint imageCenter)
        {
            _composer.GenerateDataForPartialImage(layerId, size, imageCenter);
        }

        /// <summary>
        /// The engine renders at the fit-to-screen size for the full image, and the crop
        /// description is kept for GetCurrentCropDescription.
        /// </summary>
        public void GenerateDataWithoutCrop()
        {
            var imageSize = GetImageSize();
            var maxImageSize = _imageState.GetFitToScreenImageSize(imageSize);
            _composer.GenerateDataWithoutCrop(maxImageSize);
            _cropDescription = _composer.GetCropDescription();
        }

        public void FinishGenerateDataWithoutCrop()
        {
            _composer.FinishGenerateDataWithoutCrop();
        }

        /// <summary>
        /// The crop is dumped and a new context is sent before listeners hear CropChanged; the
        /// preset preview generator is dropped as well.
        /// </summary>
        public void SetCropDescription(ICropAdjustment cropAdjustment)
        {
            _composer.SetCropDescription(cropAdjustment);
            DumpState();
            RaiseUpdateComposer();
            CleanPresetPreviewComposer();
            CropChanged?.Invoke();
        }

        /// <summary>
        /// Sets and dumps the crop without sending a context or raising CropChanged.
        /// </summary>
        public void SetCropDescriptionForExport(ICropAdjustment cropAdjustment)
        {
            _composer.SetCropDescription(cropAdjustment);
            DumpState();
        }

        public ICropAdjustment GetCurrentCropDescription()
        {
            return _cropDescription;
        }

        public ICropAdjustment GetFinalCropDescription()
        {
            return _composer.GetCropDescription();
        }

        public void GetBaseLayerImageDetection()
        {
            GetImageDetection(BaseLayer?.Id);
        }

        /// <summary>
        /// Runs on the thread pool and is not awaited. The ??= keeps the first answers even if
        /// LayerDetection changes later; nothing is raised while there is no detection.
        /// </summary>
        public void RaiseCheckImageDetection()
        {
            Task.Run(() =>
            {
                if (LayerDetection != null)
                {
                    _hasSky ??= LayerDetection.HasSky();
                    _hasPersons ??= LayerDetection.HasPortrait();
                    ImageDetectionChecked?.Invoke();
                }
            }).DontAwait();
        }

        public void ShutDown()
        {
            if (!_isAlreadyShutDown)
            {
                _isAlreadyShutDown = true;
                _composer.ShutDown();
            }
        }

        /// <summary>
        /// The result comes back through OnImageDetectionChanged; an empty id only clears the old
        /// detection.
        /// </summary>
        private void GetImageDetection(string layerId)
        {
            LayerDetection = null;
            if (!string.IsNullOrEmpty(layerId))
            {
                _composer.GetImageDetection(layerId);
            }
        }

        private void OnCropEntered(ICommonImageInfo imageInfo)
        {
            _imageInfoWithoutCrop = imageInfo;
            DataWithoutCropUpdated?.Invoke(imageInfo);
        }

        private void OnCropFinished()
        {
            CropResultReceived?.Invoke();
        }

        public void GetAutoHorizonAngle(string layerId)
        {
            _composer.GetAutoHorizonAngle(layerId);
        }

        public void GetAutoCropRect(string layerId, float aspectX, float aspectY, IntSize originalSize)
        {
            _composer.GetAutoCropRect(layerId, aspectX, aspectY, originalSize);
        }

        public void DisableHighResolution()
        {
            _composer?.DisableHighResolution();
        }

        public void EnableHighResolution()
        {
            _composer.EnableHighResolution();
        }

        public void SetShowHotPixels(bool isShow)
        {
            _composer.SetShowHotPixels(isShow);
        }

        public void SetShowColdPixels(bool isShow)
        {
            _composer.SetShowColdPixels(isShow);
        }

        /// <summary>
        /// Dumps only when the engine reports that the locked tools changed.
        /// </summary>
        public void SetLockedPaidTools(IEnumerable<string> lockedTools)
        {
            if(_composer.SetLockedPaidTools(lockedTools))
                DumpState();
        }

        public void StartSetup()
        {
            _composer.StartSetup();
        }

        public void FinishSetup()
        {
            _composer.FinishSetup();
        }

        public void RestoreMask(string maskId)
        {
            _composer.RestoreMask(maskId);
        }

        public string StoreMask()
        {
            return _composer.StoreMask();
        }

        public string StoreErase()
        {
            return _composer.StoreErase();
        }

        public void RestoreErase(string eraseId)
        {
            _composer.RestoreErase(eraseId);
        }

        public string StoreCloneAndStamp()
        {
            return _composer.StoreCloneAndStamp();
        }

        public void RestoreCloneAndStamp(string cloneId)
        {
            _composer.RestoreCloneAndStamp(cloneId);
        }
        public void GetPersonsList()
        {
            _composer.GetPersonsList(new IntSize(_personPreviewSize, _personPreviewSize));
        }
        public IComposer GetComposer()
        {
            return _composer;
        }

        /// <summary>
        /// The layer's parameters are captured before binding, so undo can unbind and put them
        /// back.
        /// </summary>
        public void BindLayer(string layerId)
        {
            var layer = GetLayerById(layerId);
            var layerParams = layer.GetLayerParameters();
            Func<Task> redoAction = () =>
            {
                GetLayerById(layerId)?.Bind();
                DumpState();
                return Task.CompletedTask;
            };
            Func<Task> undoAction = () =>
            {
                var layer = GetLayerById(layerId);
                layer?.Unbind();
                layer?.SetLayerParameters(layerParams);
                DumpState();
                return Task.CompletedTask;
            };
            _historyService.RecordAction(redoAction, undoAction);
        }

        /// <summary>
        /// A snapshot of each layer's parameters is taken first; an id listed twice makes
        /// Dictionary.Add throw. Redo enumerates layersIds again when it runs.
        /// </summary>
        public void BindLayers(IEnumerable<string> layersIds)
        {
            var allLayersParams = new Dictionary<string, List<Dictionary<string, List<IParameter>>>>();

            foreach (var id in layersIds)
            {
                var layer = GetLayerById(id);
                var layerParams = layer.GetLayerParameters();
                allLayersParams.Add(id, layerParams);
            }

            Func<Task> redoAction = () =>
            {
                foreach (var id in layersIds)
                {
                    GetLayerById(id)?.Bind();
                }
                DumpState();
                return Task.CompletedTask;
            };
            Func<Task> undoAction = () =>
            {
                foreach (var id in allLayersParams.Keys)
                {
                    var layer = GetLayerById(id);
                    layer?.Unbind();
                    layer?.SetLayerParameters(allLayersParams[id]);
                }
                DumpState();
                return Task.CompletedTask;
            };
            SetHasChanged();
            _historyService.RecordAction(redoAction, undoAction);
        }

        /// <summary>
        /// Parameters are captured first so undo can put them back after the reset to defaults.
        /// </summary>
        public void SetLayerParametersToDefault(string layerId)
        {
            var layer = GetLayerById(layerId);
            var layerParams = layer.GetLayerParameters();
            Func<Task> redoAction = () =>
            {
                GetLayerById(layerId)?.SetLayerParametersToDefault();
                DumpState();
                return Task.CompletedTask;
            };
            Func<Task> undoAction = () =>
            {
                GetLayerById(layerId)?.SetLayerParameters(layerParams);
                DumpState();
                return Task.CompletedTask;
            };
            SetHasChanged();
            _historyService.RecordAction(redoAction, undoAction);
        }

        /// <summary>
        /// Rebuilds the layers before StateRestored so listeners read the new list, then dumps.
        /// </summary>
        private void UpdateAfterStateRestored()
        {
            SetHasChanged();
            UpdateLayers();
            StateRestored?.Invoke();
            DumpState();
        }

        private void SetHasChanged()
        {
            HasNewChanges = true;
        }

        /// <summary>
        /// Example: a size of 800 by 600 with a rect at 0,0 of 400 by 300 passes; a rect at -1,0 or
        /// of width 0 fails.
        /// </summary>
        private bool IsContextCorrect(ImageContext imageContext)
        {
            return
                imageContext.Size.Width > 0 &&
                imageContext.Size.Height > 0 &&
                imageContext.ROI.Width > 0 &&
                imageContext.ROI.Height > 0 &&
                imageContext.ROI.X >= 0 &&
                imageContext.ROI.Y >= 0;
        }

        /// <summary>
        /// When the engine reports no preset uuid after a state change, the pre-preset marker is
        /// cleared.
        /// </summary>
        private void CheckStateBeforeApplyPresets()
        {
            _currentPresetInfo = GetPresetInfo();
            if (_currentPresetInfo.Uuid.IsNullOrEmpty())
            {
                ResetStateBeforeApplyPresets();
            }
        }

        /// <summary>
        /// Compares the model's current state with the stored pre-revert state by reference.
        /// </summary>
        private void CheckStateBeforeRevertToOriginal()
        {
            _isRevertToOriginalLastAction = _imageModel?.CurrentState == _stateBeforeRevertToOriginal;
        }

        private void ResetStateBeforeApplyPresets()
        {
            _stateBeforeApplyPreset = null;
        }

        /// <summary>
        /// Acts only when the captured info had a uuid; otherwise the engine and the marker are
        /// left as they are.
        /// </summary>
        private void RestorePresetInfo(PresetInfo presetInfo, string stateBeforePreset)
        {
            if (!presetInfo.Uuid.IsNullOrEmpty())
            {
                _composer.RestorePresetInfo(presetInfo);
                _stateBeforeApplyPreset = stateBeforePreset;
            }
        }

        /// <summary>
        /// The property is cleared before disposal starts, so no later caller gets the generator
        /// being disposed; disposal runs on the thread pool and is not awaited.
        /// </summary>
        private void CleanPresetPreviewComposer()
        {
            if (PresetPreviewGenerator != null)
            {
                var composer = PresetPreviewGenerator;
                PresetPreviewGenerator = null;
                Task.Run(() => composer.DisposeComposerAsync()).DontAwait();
            }
        }

        /// <summary>
        /// An empty state id skips the restore, the filter update and the dump; for example an edit
        /// that had no stored state leaves undo doing nothing.
        /// </summary>
        private async Task RestoreEditAsync(ILayerModel layer, string editId, string editStateId, Action<string> updateFilter)
        {
            if (!string.IsNullOrEmpty(editStateId))
            {
                await layer?.RestoreEditAsync(editId, editStateId);
                updateFilter?.Invoke(editId);
                DumpState();
            }
        }
        #endregion
    }
}
