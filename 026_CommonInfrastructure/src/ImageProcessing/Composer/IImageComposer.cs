using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.Infrastructure.DataModels.History;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ImageProcessing.Layers;

namespace Common.Infrastructure.ImageProcessing.Composer
{
    public interface IImageComposer : IDisposable
    {
        ILayerModel CurrentLayer { get; }

        ILayerModel BaseLayer { get; }

        bool IsImageRaw { get; }

        float ISO { get; }

        IReadOnlyCollection<ILayerModel> GetLayers();

        ILayerModel GetLayerById(string id);

        EditGroupWithPersonalLayersModel[] GetPeopleLayers();

        void SetCurrentLayer(ILayerModel layer);

        void BindLayer(string layerId);

        void BindLayers(IEnumerable<string> layersIds);

        void SetLayerParametersToDefault(string layerId);

        ImgMetadata GetMetadata(string layerId);

        void EnableHighResolution();

        void DisableHighResolution();

        void SetShowHotPixels(bool isShow);

        void SetShowColdPixels(bool isShow);

        int DumpState(bool isNeedSave = false);

        /// <summary>
        /// Fills the current edit's mask; returns the id of the mask's new state.
        /// </summary>
        string FillMask();

        string InvertMask();

        string ClearMask();

        void CopyMask();

        void PasteMask();

        void SetShowMask(bool isShowMask);

        /// <summary>
        /// The guid of the image the composer holds.
        /// </summary>
        string ImageGuid { get; }

        /// <summary>
        /// Takes the image back to its original, as one step of its history.
        /// </summary>
        Task RevertToOriginalAsync();

        /// <summary>
        /// Gives the image a saved state (edits pasted onto it), as one step of its history.
        /// </summary>
        Task ApplyStateAsync(StateSettings stateSettings);

        /// <summary>
        /// Raised with the image rendered for export.
        /// </summary>
        event Action<IExportImageInfo> ExportRequested;

        /// <summary>
        /// Raised after a DNG export with whether the file was written.
        /// </summary>
        event Action<bool> ExportStatusRequested;

        void ExportCurrentImageToDNG(string path);

        /// <summary>
        /// Waits until the composer's image has taken its latest edits.
        /// </summary>
        Task WaitUpdateStateAsync();

        /// <summary>
        /// Renders the image at the size for export; ExportRequested brings it.
        /// </summary>
        void GenerateDataForExport(IntSize size, bool isPreview);

        void CleanComposer();

        void ShutDown();

        void RemoveLayer(string layerId, string layerName, bool isDiscardAction = false);

        event Action<IReadOnlyCollection<AIMaskingObject>> AiMaskingObtained;

        event Action<IReadOnlyCollection<AIMaskingObject>> BackgroundRemovalObtained;

        event Action<bool> HasAiObjectObtained;

        event Action<bool> SmartObjectMaskInitialized;

        event Action<bool> LuminosityMaskInitialized;

        /// <summary>
        /// Keeps the image's current edit state as its last one.
        /// </summary>
        Task SaveLastStateAsync();

        void StartStroke();

        void FinishStroke();

        void AppendLuminosity(LuminositySettings settings, bool applyToPreview);

        void ResetLuminosity();

        LuminositySettings CalculateLuminosityBrackets(string layerId, IntPoint point);

        /// <summary>
        /// Applies a preset to the image as one step of its history, leaving the locked tools as
        /// they are.
        /// </summary>
        void ApplyWhitePreset(string uuid, PresetSettings settings, string name, IEnumerable<string> lockedTools);

        /// <summary>
        /// The tools whose edits the image shows without their effect.
        /// </summary>
        void SetLockedPaidTools(IEnumerable<string> lockedTools);

        /// <summary>
        /// True once the image is edited after it was opened.
        /// </summary>
        bool HasNewChanges { get; }

        bool IsAnyChangesExist();

        /// <summary>
        /// Renders the image without its crop; DataWithoutCropUpdated brings it.
        /// </summary>
        void GenerateDataWithoutCrop();

        event Action<ICommonImageInfo> DataWithoutCropUpdated;

        /// <summary>
        /// Ends the crop tool's rendering without the crop; CropResultReceived follows.
        /// </summary>
        void FinishGenerateDataWithoutCrop();

        /// <summary>
        /// Sets the image's crop, which the composer renders, dumps and tells of (CropChanged).
        /// </summary>
        void SetCropDescription(ICropAdjustment cropAdjustment);

        /// <summary>
        /// Applies a crop (or, with isDiscardChanges, goes back to the old one) as one step of the
        /// image's history: cropImageAction sets the crop given first, from the other one.
        /// </summary>
        void RecordCropApply(Action<ICropAdjustment, ICropAdjustment, double, int, int> cropImageAction,
            ICropAdjustment newCropAdjustment, ICropAdjustment oldCropAdjustment, string layerId, string editId, string oldState,
            int newAngle, int oldAngle, double newPixelToUnitRatio, double initialPixelToUnitRatio, bool isDiscardChanges);

        /// <summary>
        /// Asks for the largest crop of the aspect within the original size, centred on the
        /// layer's subject; AutoCropRectChanged brings it.
        /// </summary>
        void GetAutoCropRect(string layerId, float aspectX, float aspectY, IntSize originalSize);

        event Action<IntRect> AutoCropRectChanged;

        /// <summary>
        /// The image's size without its crop.
        /// </summary>
        IntSize GetImageSize();

        void BeginDrawingForLayer(string layerId);

        void CancelRender();

        event Action ComposerReinit;

        void CreateLayer(string filePath, float opacity, IMiplBlendMode miplBlendMode, ScaleMode scaleMode);

        void CreatePreset(SavePresetSettings settings);

        event Action CropChanged;

        event Action CropResultReceived;

        event Action<Events.EventArgs.CurrentLayerChangedEventArgs> CurrentLayerChanged;

        event Action DetectionChanged;

        void DuplicateAdjustmentLayer(string layerId, bool invert);

        void DuplicateLayer(string layerId, string name);

        event Action<string> EditRemoved;

        event Action<string> EditResurrect;

        void FinishDrawing();

        void ForceShutDown();

        ICropAdjustment GetFinalCropDescription();

        PresetInfo GetPresetInfo();

        event Action<IImageHistogram> HistogramChanged;

        event Action<Events.EventArgs.RenderImageArgs> ImageDataChanged;

        event Action ImageDetectionChecked;

        bool IsDrawingActive { get; }

        bool IsImageTutorial { get; }

        bool IsLowResReceived { get; }

        bool IsRenderVisibleRect(IntRect renderRect);

        event Action<string> LayerDisabled;

        event Action<string> LayerEnabled;

        event Action LayerReseted;

        event Action<Events.EventArgs.RenderImageArgs> LowImageDataChanged;

        string MiplImageId { get; }

        void MoveAdjustmentLayers(int sourceIdx, int destinationIdx);

        event Action<IReadOnlyCollection<Person>> PersonsListUpdated;

        event Action<ProcessingStatusEnum> PresetApplyingStatusChanged;

        event Action<PresetInfo> PresetCreated;

        IPresetPreviewGenerator PresetPreviewGenerator { get; set; }

        void ResetEdit(string layerId, string editId, Action<string> updateFilter, string name);

        void SetEffectOptionalParameter(string editId, string effectName, string paramName, float defaultValue, object miplOptionalData, object miplOldOptionalData, HistoryEffectOptionalParameter historyParameter);

        void SetEffectParameter(string editId, string effectName, string paramName, float newValue, HistoryEffectParameter historyParameter);

        void SetEffectParameters(string editId, List<Tuple<string, string, float>> parameters, HistoryEffectParameters historyParameter);

        void SetLayerName(string layerId, string newName);

        void StartDumpStates();

        event Action<CreatedImageState> StateChanged;

        event Action StateRestored;

        void StopDumpStates();

        int TutorialId { get; }

        void UpdateSavedImageState();

        /// <summary>
        /// Whether the image still has its original state, with no edits.
        /// </summary>
        bool IsOriginalImageState { get; }

        /// <summary>
        /// Whether the image has changes other than an applied preset.
        /// </summary>
        bool HasChangesExceptPreset();

        /// <summary>
        /// Whether a preset was applied since the image was opened, so that it can be reset.
        /// </summary>
        bool IsFirstPresetStored();

        /// <summary>
        /// Takes the applied presets off the image.
        /// </summary>
        void ResetPresets();

        /// <summary>
        /// Stops rendering while settings are changed; FinishSetup renders again.
        /// </summary>
        void StartSetup();

        void FinishSetup();

        /// <summary>
        /// Starts rendering the original beside the edited image, to compare them; FinishCompareBlindMode ends it.
        /// </summary>
        void BeginCompareBlindMode();

        void FinishCompareBlindMode();

        Task WaitInitCompleteAsync();

        bool HasPersons { get; }

        bool HasSky { get; }

        void DisableLayer(string layerId, string name);

        void EnabledLayer(string layerId, string name);

        void AppendMaskToAdjustmentLayer(string layerId, LayerMaskingType type, bool subtract);

        void AddAdjustmentLayer(string name, LayerMaskingType type);

        void RaiseCheckImageDetection();
        // The brush tools' strokes, clone and stamp, and the AI object masks and background
        // removal (ImageComposer carries them).
        void SetBrushMode(BrushModesEnum mode);

        void Stroke(Offset point, RoundBrushSettings brushSettings);

        void Preview(Offset point, RoundBrushSettings brushSettings);

        void CancelPreview();

        void BeginCloneAndStampModeOnLayer(string layerId, string editId);

        void FinishCloneAndStampMode();

        void SetClonePoint(Offset clonePoint);

        void SetStampPoint(Offset stampPoint);

        string StoreCloneAndStamp();

        void RestoreCloneAndStamp(string cloneId);

        // The erase tool's pixels and marks, kept and put back.
        string StoreErase();

        void RestoreErase(string eraseId);

        void ObtainAiMasking();

        void StartDetectSAMPreview();

        void FinishSAMPreviewMode();

        void AddObjectMask(AIMaskingObject maskingObject);

        void TakeAwayObjectMask(AIMaskingObject maskingObject);

        /// <summary>
        /// Keeps a copy of the current mask and returns its id for RestoreMask.
        /// </summary>
        string StoreMask();

        void RestoreMask(string maskId);

        void SetRefinementMode(RefinementMode mode);

        void SetTransparentBackground(bool isTransparent);

        void StartBackgroundRemovalPreview();

        void RemoveBackgroundForMask();

        event Action MaskBackgroundRemoved;
    }
}
