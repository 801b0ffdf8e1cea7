/*
 * Gives concrete engine composers one place to fire their notifications. C# lets only the
 * declaring class invoke a field-like event, so subclasses call the protected Raise methods
 * instead of touching the events. Each Raise method uses a null-conditional invoke: with no
 * subscriber it does nothing, and with several subscribers it runs them in the order they
 * subscribed. The events share names and types with IComposer's, and the abstract members are the
 * engine calls a subclass must fill in. No state is kept here beyond the event delegates.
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
    /// The base of an engine composer: the events it raises and the Raise methods that adapt the
    /// engine's callbacks to them (an int status becomes a ProcessingStatusEnum), and the calls
    /// every engine composer implements.
    /// </summary>
    public abstract class BaseComposer
    {
        public event Action<CreatedImageState> StateChanged;

        public event Action<ProcessingStatusEnum> StateRestored;

        public event Action StateReseted;

        public event Action<ProcessingStatusEnum> PresetApplyingStatusChanged;

        public event Action<ProcessingStatusEnum> SetContextStatusChanged;

        public event Action StrokeFinished;

        public event Action BrushRendered;

        public event Action DrawingFinished;

        public event Action<IReadOnlyCollection<AIMaskingObject>> AiMaskingObtained;

        public event Action<bool> HasAiObjectObtained;

        public event Action BackgroundRemoved;

        public event Action<IReadOnlyCollection<AIMaskingObject>> BackgroundRemovalObtained;

        public event Action MaskBackgroundRemoved;

        public event Action<bool> LuminosityMaskingInitialized;

        public event Action<bool> SAMPreviewsDetected;

        public event Action<bool> ExportStatusRequested;

        public event Action CropFinishRequested;

        public event Action ObtainAiMaskingRequested;

        public event Action<ICommonImageInfo, ICommonImageInfo> ImageDataChanged;

        public event Action<ICommonImageInfo, ICommonImageInfo> LowImageDataChanged;

        public event Action<IImageHistogram> HistogramChanged;

        public event Action<IExportImageInfo> ExportRequested;

        public event Action<ICommonImageInfo> CropEnterRequested;

        public event Action<ICommonImageInfo> ColorPickerImageDataChanged;

        public event Action<ILayerDetection> ImageDetectionChanged;

        public event Action<float> AutoHorizonAngleChanged;

        public event Action<IntRect> AutoCropRectChanged;

        public event Action<PresetInfo> PresetCreated;

        public event Action<IReadOnlyCollection<Person>> PersonsListUpdated;

        /// <summary>
        /// Hands the CreatedImageState to handlers as received, with no conversion, unlike the
        /// status methods that take an int.
        /// </summary>
        protected void RaiseStateChanged(CreatedImageState state)
        {
            StateChanged?.Invoke(state);
        }

        /// <summary>
        /// The int from the engine is cast straight to ProcessingStatusEnum with no range check. A
        /// number the enum does not name reaches handlers as that raw value instead of throwing,
        /// and RaisePresetApplyingStatusChanged and RaiseSetContextStatusChanged behave the same
        /// way.
        /// </summary>
        protected void RaiseStateRestored(int state)
        {
            StateRestored?.Invoke((ProcessingStatusEnum)state);
        }

        protected void RaiseStateReseted()
        {
            StateReseted?.Invoke();
        }

        /// <summary>
        /// Uses the same unchecked cast as RaiseStateRestored, so PresetApplyingStatusChanged
        /// handlers must cope with values outside the named members.
        /// </summary>
        protected void RaisePresetApplyingStatusChanged(int status)
        {
            PresetApplyingStatusChanged?.Invoke((ProcessingStatusEnum)status);
        }

        /// <summary>
        /// This is the third int-to-enum adapter; the cast neither validates nor maps, so the
        /// engine's numbers must already line up with ProcessingStatusEnum's values.
        /// </summary>
        protected void RaiseSetContextStatusChanged(int status)
        {
            SetContextStatusChanged?.Invoke((ProcessingStatusEnum)status);
        }

        protected void RaiseStrokeFinished()
        {
            StrokeFinished?.Invoke();
        }

        protected void RaiseBrushRendered()
        {
            BrushRendered?.Invoke();
        }

        protected void RaiseDrawingFinished()
        {
            DrawingFinished?.Invoke();
        }

        /// <summary>
        /// The collection reference is passed on as given, so handlers see the caller's own
        /// collection, and a null reaches them unchanged.
        /// </summary>
        protected void RaiseAiMaskingObtained(IReadOnlyCollection<AIMaskingObject> maskingObjects)
        {
            AiMaskingObtained?.Invoke(maskingObjects);
        }

        /// <summary>
        /// Fires HasAiObjectObtained, although the method name drops the Obtained suffix; search by
        /// the event name when tracing who listens.
        /// </summary>
        protected void RaiseHasAiObject(bool hasAiObject)
        {
            HasAiObjectObtained?.Invoke(hasAiObject);
        }

        protected void RaiseBackgroundRemoved()
        {
            BackgroundRemoved?.Invoke();
        }

        /// <summary>
        /// Takes the same collection type as RaiseAiMaskingObtained but fires
        /// BackgroundRemovalObtained, so the two kinds of result never reach each other's handlers.
        /// </summary>
        protected void RaiseBackgroundRemovalObtained(IReadOnlyCollection<AIMaskingObject> maskingObjects)
        {
            BackgroundRemovalObtained?.Invoke(maskingObjects);
        }

        protected void RaiseMaskBackgroundRemoved()
        {
            MaskBackgroundRemoved?.Invoke();
        }

        protected void RaiseLuminosityMaskingInitialized(bool isInitialized)
        {
            LuminosityMaskingInitialized?.Invoke(isInitialized);
        }

        protected void RaiseSAMPreviewsDetected(bool isDetected)
        {
            SAMPreviewsDetected?.Invoke(isDetected);
        }

        /// <summary>
        /// Fires ExportStatusRequested, although the method is named for a status change; the bool
        /// passes through untouched.
        /// </summary>
        protected void RaiseExportStatusChanged(bool status)
        {
            ExportStatusRequested?.Invoke(status);
        }

        /// <summary>
        /// Fires CropFinishRequested; as with the export status, the method and the event are named
        /// differently.
        /// </summary>
        protected void RaiseCropFinished()
        {
            CropFinishRequested?.Invoke();
        }

        /// <summary>
        /// ObtainAiMaskingRequested is the one event here that IComposer does not declare, so code
        /// holding only an IComposer reference cannot subscribe to it.
        /// </summary>
        protected void RaiseObtainAiMaskingRequested()
        {
            ObtainAiMaskingRequested?.Invoke();
        }

        /// <summary>
        /// Handlers receive the image first and the comparison image second, in the order given;
        /// neither argument is checked for null here.
        /// </summary>
        protected void RaiseImageDataChanged(ICommonImageInfo imageInfo, ICommonImageInfo compareImage)
        {
            ImageDataChanged?.Invoke(imageInfo, compareImage);
        }

        /// <summary>
        /// Has the same two-image shape as RaiseImageDataChanged but fires LowImageDataChanged, so
        /// handlers of the two streams stay separate.
        /// </summary>
        protected void RaiseLowImageDataChanged(ICommonImageInfo imageInfo, ICommonImageInfo compareImage)
        {
            LowImageDataChanged?.Invoke(imageInfo, compareImage);
        }

        protected void RaiseHistogramChanged(IImageHistogram histogram)
        {
            HistogramChanged?.Invoke(histogram);
        }

        protected void RaiseExportRequested(IExportImageInfo exportImageInfo)
        {
            ExportRequested?.Invoke(exportImageInfo);
        }

        protected void RaiseCropEnterRequested(ICommonImageInfo imageInfo)
        {
            CropEnterRequested?.Invoke(imageInfo);
        }

        protected void RaiseColorPickerImageDataChanged(ICommonImageInfo imageInfo)
        {
            ColorPickerImageDataChanged?.Invoke(imageInfo);
        }

        protected void RaiseImageDetectionChanged(ILayerDetection detection)
        {
            ImageDetectionChanged?.Invoke(detection);
        }

        protected void RaiseAutoHorizonAngleChanged(float angle)
        {
            AutoHorizonAngleChanged?.Invoke(angle);
        }

        /// <summary>
        /// The IntRect is passed on as given, with no clamping to the image size here.
        /// </summary>
        protected void RaiseAutoCropRectChanged(IntRect cropRect)
        {
            AutoCropRectChanged?.Invoke(cropRect);
        }

        protected void RaisePresetCreated(PresetInfo presetInfo)
        {
            PresetCreated?.Invoke(presetInfo);
        }

        protected void RaisePersonsListUpdated(IReadOnlyCollection<Person> persons)
        {
            PersonsListUpdated?.Invoke(persons);
        }

        /// <summary>
        /// The abstract calls begin here. All but five repeat IComposer members by name and
        /// parameters; MoveLayers, RemoveInactiveEdits, ResetLayer, StoreAdjustmentLayerState and
        /// RestoreAdjustmentLayerState are declared only in this class.
        /// </summary>
        public abstract IReadOnlyCollection<ExtendedLayerInfo> GetLayersInfo();

        public abstract void MoveLayers(int sourceIdx, int destinationIdx);

        public abstract void MoveAdjustmentLayers(int sourceIdx, int destinationIdx);

        public abstract ILayer AddAdjustmentLayer(IEnumerable<ToolDescription> activeTools, string name, LayerMaskingType type);

        public abstract void RemoveLayer(string layerId);

        public abstract string DuplicateLayer(string layerId);

        public abstract string DuplicateAdjustmentLayer(string layerId, bool invert);

        public abstract void RemoveInactiveEdits(string layerId);

        public abstract void ResetLayer(string layerId);

        public abstract void ResurrectLayer(string layerId, int position);

        /// <summary>
        /// Returns the saved state as a string id. This class has no call that takes that id back,
        /// while IComposer's RestoreState accepts a string state id.
        /// </summary>
        public abstract string StoreState();

        public abstract PresetInfo GetPresetInfo();

        public abstract void RestorePresetInfo(PresetInfo presetInfo);

        public abstract bool HasOnlyPresetChanges();

        public abstract Dictionary<string, List<IParameter>> GetToolParameters(string layerId, ToolDescription toolDescription);

        public abstract void DumpState();

        public abstract void CancelRender();

        public abstract void ForceShutDown();

        public abstract void ShutDown();

        public abstract void BeginDrawingForLayer(string layerId);

        public abstract void BeginDrawingForEdit(string editId, string layerId);

        public abstract void BeginDrawingForEffectMask(string editId, string layerId, int effectMaskID);

        public abstract void StartStroke();

        public abstract void Stroke(Offset point, RoundBrushSettings brushSetting);

        public abstract void SetBrushMode(BrushModesEnum mode);

        public abstract void RestoreMask(string maskId);

        /// <summary>
        /// StoreMask returns a string and RestoreMask takes a string mask id; the same string-id
        /// pairing recurs below for erase, clone-and-stamp and adjustment-layer state.
        /// </summary>
        public abstract string StoreMask();

        /// <summary>
        /// ClearMask, FillMask and InvertMask each return a string, the same type StoreMask
        /// returns.
        /// </summary>
        public abstract string ClearMask();

        public abstract string FillMask();

        public abstract string InvertMask();

        public abstract void SetShowMask(bool showMask);

        public abstract void CopyMask();

        public abstract void PasteMask();

        /// <summary>
        /// Both gradient calls end in adjacent bool flags, applyToPreview then subtract, and the
        /// radial one has invert just before them. Positional arguments must keep that order, since
        /// swapped bools still compile.
        /// </summary>
        public abstract void AppendRadialGradient(Offset point, float rotation, float innerRadius, float outerRadius, float aspectRatio, bool invert, bool applyToPreview, bool subtract);

        public abstract void AppendGradient(float blend, Offset point, float rotation, bool applyToPreview, bool subtract);

        public abstract void AppendLuminosity(LuminositySettings settings, bool applyToPreview);

        public abstract void AppendMaskToAdjustmentLayer(string layerId, LayerMaskingType type, bool subtract);

        public abstract void ResetLuminosityMask();

        public abstract void FinishSAMPreviewMode();

        public abstract void ToggleObjectAtPoint(Offset point);

        public abstract void PreviewObjectAtPoint(Offset point);

        public abstract void CancelMaskingPreview();

        /// <summary>
        /// Takes a layer id and an integer point and returns LuminositySettings, the type
        /// AppendLuminosity accepts.
        /// </summary>
        public abstract LuminositySettings CalculateLuminosityBrackets(string layerId, IntPoint point);

        public abstract string StoreAdjustmentLayerState(string layerId);

        public abstract void RestoreAdjustmentLayerState(string layerId, string stateId);

        public abstract string StoreErase();

        public abstract void RestoreErase(string eraseId);

        /// <summary>
        /// AddObjectMask and TakeAwayObjectMask take the AIMaskingObject type that
        /// AiMaskingObtained and BackgroundRemovalObtained deliver in their collections.
        /// </summary>
        public abstract void AddObjectMask(AIMaskingObject @object);

        public abstract void TakeAwayObjectMask(AIMaskingObject @object);

        public abstract void SetRefinementMode(RefinementMode mode);

        public abstract void SetTransparentBackground(bool isTransparent);

        public abstract void BeginCloneAndStampModeOnLayer(string layerId);

        public abstract void SetClonePoint(Offset clonePoint);

        public abstract void SetStampPoint(Offset stampPoint);

        public abstract void Preview(Offset point, RoundBrushSettings brushSettings);

        public abstract void CancelPreview();

        public abstract void FinishCloneAndStampMode();

        public abstract string StoreCloneAndStamp();

        public abstract void RestoreCloneAndStamp(string cloneId);

        public abstract void BeginCompareBlindMode();

        public abstract void FinishCompareBlindMode();

        /// <summary>
        /// Returns a TemperatureTint directly for a layer and an integer point, rather than through
        /// one of the events above.
        /// </summary>
        public abstract TemperatureTint GetWhiteBalanceForPickedPoint(string layerId, IntPoint point);

        public abstract void FinishGenerateDataWithoutCrop();

        public abstract ImgMetadata GetMetadata(string layerid);

        public abstract void DisableHighResolution();

        public abstract void EnableHighResolution();

        public abstract void SetShowHotPixels(bool isShow);

        public abstract void SetShowColdPixels(bool isShow);

        /// <summary>
        /// This is the only setter in this list that returns a bool rather than void.
        /// </summary>
        public abstract bool SetLockedPaidTools(IEnumerable<string> lockedTools);

        public abstract string GetMiplImageId();

        /// <summary>
        /// StartSetup and FinishSetup close the list; neither takes arguments nor returns a value.
        /// </summary>
        public abstract void StartSetup();

        public abstract void FinishSetup();
    }
}
