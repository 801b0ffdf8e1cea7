/*
 * Defines the full contract the editor uses for one image, and disposes through IDisposable. The
 * first part repeats BaseComposer's events and engine calls. The rest adds loading, layer
 * creation, state restore and reset, ending strokes and drawing, AI masking and background
 * removal, context and presets, export, crop, detection and people. Many of the added calls return
 * void while an event on the same subject carries a value, as GetAutoHorizonAngle does with
 * AutoHorizonAngleChanged.
 */
using System;
using System.Collections.Generic;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Interfaces;
using Common.ImageProcessing.Primitives;

namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// An image engine composer for one image: its layers, masks, brushes and saved states, and the
    /// events by which the engine reports back. The editor creates it through IComposerFactory.
    /// </summary>
    public interface IComposer : IDisposable
    {
        /// <summary>
        /// These events line up with BaseComposer's by name and delegate type; BaseComposer's
        /// ObtainAiMaskingRequested has no entry here.
        /// </summary>
        event Action<CreatedImageState> StateChanged;

        event Action<ProcessingStatusEnum> StateRestored;

        event Action StateReseted;

        event Action<ProcessingStatusEnum> PresetApplyingStatusChanged;

        event Action<ProcessingStatusEnum> SetContextStatusChanged;

        event Action StrokeFinished;

        event Action BrushRendered;

        event Action DrawingFinished;

        event Action<IReadOnlyCollection<AIMaskingObject>> AiMaskingObtained;

        event Action<bool> HasAiObjectObtained;

        event Action BackgroundRemoved;

        event Action<IReadOnlyCollection<AIMaskingObject>> BackgroundRemovalObtained;

        event Action MaskBackgroundRemoved;

        event Action<bool> LuminosityMaskingInitialized;

        event Action<bool> SAMPreviewsDetected;

        event Action<bool> ExportStatusRequested;

        event Action CropFinishRequested;

        event Action<ICommonImageInfo, ICommonImageInfo> ImageDataChanged;

        event Action<ICommonImageInfo, ICommonImageInfo> LowImageDataChanged;

        event Action<IImageHistogram> HistogramChanged;

        event Action<IExportImageInfo> ExportRequested;

        event Action<ICommonImageInfo> CropEnterRequested;

        event Action<ICommonImageInfo> ColorPickerImageDataChanged;

        event Action<ILayerDetection> ImageDetectionChanged;

        event Action<float> AutoHorizonAngleChanged;

        event Action<IntRect> AutoCropRectChanged;

        event Action<PresetInfo> PresetCreated;

        event Action<IReadOnlyCollection<Person>> PersonsListUpdated;

        /// <summary>
        /// From GetLayersInfo to FinishSetup the calls repeat BaseComposer's abstract members with
        /// the same parameters. MoveLayers, RemoveInactiveEdits, ResetLayer and the
        /// adjustment-layer state pair are not part of this interface.
        /// </summary>
        IReadOnlyCollection<ExtendedLayerInfo> GetLayersInfo();

        void MoveAdjustmentLayers(int sourceIdx, int destinationIdx);

        ILayer AddAdjustmentLayer(IEnumerable<ToolDescription> activeTools, string name, LayerMaskingType type);

        void RemoveLayer(string layerId);

        string DuplicateLayer(string layerId);

        string DuplicateAdjustmentLayer(string layerId, bool invert);

        void ResurrectLayer(string layerId, int position);

        string StoreState();

        PresetInfo GetPresetInfo();

        void RestorePresetInfo(PresetInfo presetInfo);

        bool HasOnlyPresetChanges();

        Dictionary<string, List<IParameter>> GetToolParameters(string layerId, ToolDescription toolDescription);

        void DumpState();

        void CancelRender();

        void ForceShutDown();

        void ShutDown();

        void BeginDrawingForLayer(string layerId);

        void BeginDrawingForEdit(string editId, string layerId);

        void BeginDrawingForEffectMask(string editId, string layerId, int effectMaskID);

        void StartStroke();

        void Stroke(Offset point, RoundBrushSettings brushSetting);

        void SetBrushMode(BrushModesEnum mode);

        void RestoreMask(string maskId);

        string StoreMask();

        string ClearMask();

        string FillMask();

        string InvertMask();

        void SetShowMask(bool showMask);

        void CopyMask();

        void PasteMask();

        void AppendRadialGradient(Offset point, float rotation, float innerRadius, float outerRadius, float aspectRatio, bool invert, bool applyToPreview, bool subtract);

        void AppendGradient(float blend, Offset point, float rotation, bool applyToPreview, bool subtract);

        void AppendLuminosity(LuminositySettings settings, bool applyToPreview);

        void AppendMaskToAdjustmentLayer(string layerId, LayerMaskingType type, bool subtract);

        void ResetLuminosityMask();

        void FinishSAMPreviewMode();

        void ToggleObjectAtPoint(Offset point);

        void PreviewObjectAtPoint(Offset point);

        void CancelMaskingPreview();

        LuminositySettings CalculateLuminosityBrackets(string layerId, IntPoint point);

        string StoreErase();

        void RestoreErase(string eraseId);

        void AddObjectMask(AIMaskingObject @object);

        void TakeAwayObjectMask(AIMaskingObject @object);

        void SetRefinementMode(RefinementMode mode);

        void SetTransparentBackground(bool isTransparent);

        void BeginCloneAndStampModeOnLayer(string layerId);

        void SetClonePoint(Offset clonePoint);

        void SetStampPoint(Offset stampPoint);

        void Preview(Offset point, RoundBrushSettings brushSettings);

        void CancelPreview();

        void FinishCloneAndStampMode();

        string StoreCloneAndStamp();

        void RestoreCloneAndStamp(string cloneId);

        void BeginCompareBlindMode();

        void FinishCompareBlindMode();

        TemperatureTint GetWhiteBalanceForPickedPoint(string layerId, IntPoint point);

        void FinishGenerateDataWithoutCrop();

        ImgMetadata GetMetadata(string layerid);

        void DisableHighResolution();

        void EnableHighResolution();

        void SetShowHotPixels(bool isShow);

        void SetShowColdPixels(bool isShow);

        bool SetLockedPaidTools(IEnumerable<string> lockedTools);

        string GetMiplImageId();

        void StartSetup();

        void FinishSetup();

        /// <summary>
        /// The first member that BaseComposer lacks. It takes the locked tools as
        /// IEnumerable&lt;string&gt;, the same type SetLockedPaidTools and ApplyWhitePreset take,
        /// and returns nothing.
        /// </summary>
        void StartLoadImage(StateSettings stateSettings, IEnumerable<string> lockedTools, bool skipDump);

        /// <summary>
        /// Opacity, blend mode and scale mode are given at creation, and the returned ILayer is the
        /// same type AddAdjustmentLayer returns.
        /// </summary>
        ILayer CreateLayer(string filePath, float opacity, IMiplBlendMode blendMode, ScaleMode scaleMode);

        /// <summary>
        /// Takes a string state id, the type StoreState returns, and returns void. StateRestored
        /// carries a ProcessingStatusEnum, and StateReseted has no argument.
        /// </summary>
        void RestoreState(string stateId);

        void ResetState();

        /// <summary>
        /// FinishDrawing and FinishStroke are the Finish names for BeginDrawingFor* and
        /// StartStroke; DrawingFinished and StrokeFinished are events with matching names.
        /// </summary>
        void FinishDrawing();

        void FinishStroke();

        void SetMaskPreviewSize(IntSize size);

        void SetColorProfile(string colorProfile);

        /// <summary>
        /// InitLuminosityMasking and StartDetectSAMPreview return void, while
        /// LuminosityMaskingInitialized and SAMPreviewsDetected each carry a bool.
        /// </summary>
        void InitLuminosityMasking();

        void StartDetectSAMPreview();

        /// <summary>
        /// ObtainAiMaskingObjects and HasAiObject return void. AiMaskingObtained carries a
        /// collection of AIMaskingObject, and HasAiObjectObtained carries a bool.
        /// </summary>
        void ObtainAiMaskingObjects();

        void HasAiObject(AIMaskingObject @object);

        void RemoveBackgroundForObject(AIMaskingObject @object);

        void StartBackgroundRemovalPreview();

        void RemoveBackgroundForMask();

        void SetContext(ImageContext context);

        void ApplyWhitePreset(PresetSettings settings, IEnumerable<string> lockedTools);

        /// <summary>
        /// CreatePreset returns void, while PresetCreated carries a PresetInfo.
        /// </summary>
        void CreatePreset(SavePresetSettings settings);

        void ExportCurrentImageToDNG(string path);

        /// <summary>
        /// The three Generate calls return void, and ExportRequested carries an IExportImageInfo.
        /// FinishGenerateDataWithoutCrop is the Finish name for GenerateDataWithoutCrop.
        /// </summary>
        void GenerateDataForExport(IntSize size, bool saveTransparency);

        void GenerateDataForPartialImage(string layerId, IntSize size, IntPoint imageCenter);

        void GenerateDataWithoutCrop(IntSize maxImageSize);

        /// <summary>
        /// Crop has a direct getter and setter of ICropAdjustment, separate from the
        /// CropEnterRequested and CropFinishRequested events.
        /// </summary>
        ICropAdjustment GetCropDescription();

        void SetCropDescription(ICropAdjustment cropAdjustment);

        /// <summary>
        /// These three calls return void; ImageDetectionChanged, AutoHorizonAngleChanged and
        /// AutoCropRectChanged carry an ILayerDetection, a float and an IntRect.
        /// </summary>
        void GetImageDetection(string layerId);

        void GetAutoHorizonAngle(string layerId);

        /// <summary>
        /// The aspect ratio is passed as two floats, aspectX and aspectY, beside the original size
        /// as an IntSize.
        /// </summary>
        void GetAutoCropRect(string layerId, float aspectX, float aspectY, IntSize originalSize);

        /// <summary>
        /// GetPeopleLayers returns its groups directly, while GetPersonsList returns void and
        /// PersonsListUpdated carries an IReadOnlyCollection&lt;Person&gt;.
        /// </summary>
        IReadOnlyCollection<EditGroupWithPersonalLayers> GetPeopleLayers();

        void GetPersonsList(IntSize previewSize);
    }
}
