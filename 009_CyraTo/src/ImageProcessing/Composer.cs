/*
 * Composer exposes layer, mask, brush, preset and AI-masking operations by forwarding each call to
 * the native imaging engine through the MiplApi wrapper in _miplApi. Most public methods make a
 * single MiplApi call, return its result if there is one, and then call GC.KeepAlive(this).
 * Integer positions are cast to ulong on the way in, and the BrushModesEnum value is translated by
 * a static MiplApi helper first. For calls from native code into managed code, the Create*Callback
 * methods wrap private Raise* handlers in delegates, pin them with GCHandle, and hand back
 * function pointers. Those Raise* handlers pass each notification on to the matching event raiser
 * in BaseComposer.
 */
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Primitives;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ImageProcessing
{
    internal partial class Composer : BaseComposer, IComposer
    {
        /// <summary>
        /// GetMiplImageId returns this field directly, with no native call.
        /// </summary>
        private string _miplImageId;
        /// <summary>
        /// Every forwarding method dereferences this field, so it must be set before any public
        /// member other than GetMiplImageId is used; if it is null, those calls throw
        /// NullReferenceException.
        /// </summary>
        private MiplApi _miplApi;
        /// <summary>
        /// Native function-pointer slots that start as IntPtr.Zero; the Create*Callback methods
        /// below produce pointers of this kind from pinned delegates.
        /// </summary>
        private IntPtr _colorPickerCallback = IntPtr.Zero;
        private IntPtr _obtainAiMaskingCallback = IntPtr.Zero;
        private IntPtr _backgroundRemovalCallback = IntPtr.Zero;
        private IntPtr _hasAiObjectCallback = IntPtr.Zero;
        private IntPtr _setContextCallback = IntPtr.Zero;
        private IntPtr _personsListCallback = IntPtr.Zero;
        private float _aspectX;
        private float _aspectY;
        private IntSize _originalSize;
        private string _colorProfile;

        #region Layers manipulations
        /// <summary>
        /// The result is stored in a local before GC.KeepAlive runs, so the native call finishes
        /// while this instance is still reachable, and only then is the collection returned.
        /// </summary>
        public override IReadOnlyCollection<ExtendedLayerInfo> GetLayersInfo()
        {
            var result = _miplApi.GetLayersInfo();
            // Once _miplApi has been read, the method no longer uses this, so the runtime could
            // treat the Composer as unreachable during the native call. GC.KeepAlive extends its
            // lifetime to this point, and the same pattern follows most calls below.
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The int indices are cast unchecked to ulong, so a negative value wraps around; for
        /// example, -1 becomes 18446744073709551615. Callers should therefore pass only
        /// non-negative positions.
        /// </summary>
        public override void MoveLayers(int sourceIdx, int destinationIdx)
        {
            _miplApi.MoveLayers((ulong)sourceIdx, (ulong)destinationIdx);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// This uses the same unchecked int-to-ulong conversion as MoveLayers but goes through a
        /// separate MiplApi call for adjustment layers.
        /// </summary>
        public override void MoveAdjustmentLayers(int sourceIdx, int destinationIdx)
        {
            _miplApi.MoveAdjustmentLayers((ulong)sourceIdx, (ulong)destinationIdx);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The native side creates the adjustment layer from the active tools, name and masking
        /// type, and returns its id.
        /// </summary>
        public override ILayer AddAdjustmentLayer(
            IEnumerable<ToolDescription> activeTools,
            string name,
            LayerMaskingType type
        )
        {
            var layerId = _miplApi.AddAdjustmentLayer(activeTools, name, type);
            GC.KeepAlive(this);
            // The new Layer wraps the returned id together with this Composer's _miplApi, so later
            // operations on it reach the same native engine.
            return new Layer(layerId, _miplApi, true);
        }

        public override void RemoveLayer(string layerId)
        {
            _miplApi.RemoveLayer(layerId);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns whatever string MiplApi produces for the duplicate, unchanged.
        /// </summary>
        public override string DuplicateLayer(string layerId)
        {
            var result = _miplApi.DuplicateLayer(layerId);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The invert flag is passed through untouched, and the string from MiplApi is returned
        /// unchanged.
        /// </summary>
        public override string DuplicateAdjustmentLayer(string layerId, bool invert)
        {
            var result = _miplApi.DuplicateAdjustmentLayer(layerId, invert);
            GC.KeepAlive(this);
            return result;
        }

        public override void RemoveInactiveEdits(string layerId)
        {
            _miplApi.RemoveInactiveEdits(layerId);
        }

        public override void ResetLayer(string layerId)
        {
            _miplApi.ResetLayer(layerId);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The position goes through the same unchecked cast to ulong as MoveLayers, so a negative
        /// position wraps to a very large value.
        /// </summary>
        public override void ResurrectLayer(string layerId, int position)
        {
            _miplApi.ResurrectLayer(layerId, (ulong)position);
            GC.KeepAlive(this);
        }
        #endregion

        #region Presets
        /// <summary>
        /// The state string comes straight from MiplApi; this method neither parses nor caches it.
        /// </summary>
        public override string StoreState()
        {
            var state = _miplApi.StoreState();
            GC.KeepAlive(this);
            return state;
        }

        public override PresetInfo GetPresetInfo()
        {
            var result = _miplApi.GetPresetInfo();
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Hands the PresetInfo object to MiplApi as is, with no validation here.
        /// </summary>
        public override void RestorePresetInfo(PresetInfo presetInfo)
        {
            _miplApi.RestorePresetInfo(presetInfo);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The boolean is computed by the native side; this method only relays it after the
        /// KeepAlive.
        /// </summary>
        public override bool HasOnlyPresetChanges()
        {
            var result = _miplApi.HasOnlyPresetChanges();
            GC.KeepAlive(this);
            return result;
        }
        #endregion

        #region Tools
        /// <summary>
        /// The dictionary is built by MiplApi for the given layer and tool, and it is returned to
        /// the caller as is.
        /// </summary>
        public override Dictionary<string, List<IParameter>> GetToolParameters(
            string layerId,
            ToolDescription toolDescription
        )
        {
            var result = _miplApi.GetToolParameters(layerId, toolDescription);
            GC.KeepAlive(this);
            return result;
        }
        #endregion

        #region Composer Events
        public override void DumpState()
        {
            _miplApi.DumpState();
            GC.KeepAlive(this);
        }

        public override void CancelRender()
        {
            _miplApi.CancelRender();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// ForceShutDown and ShutDown reach two separate MiplApi entry points; nothing here chooses
        /// between them or adds any cleanup.
        /// </summary>
        public override void ForceShutDown()
        {
            _miplApi.ForceShutDown();
            GC.KeepAlive(this);
        }

        public override void ShutDown()
        {
            _miplApi.ShutDown();
            GC.KeepAlive(this);
        }
        #endregion

        #region Composer Brush Functions
        /// <summary>
        /// The three BeginDrawing* methods select a drawing target at different depths: a whole
        /// layer, one edit within a layer, or one effect mask of an edit.
        /// </summary>
        public override void BeginDrawingForLayer(string layerId)
        {
            _miplApi.BeginDrawingForLayer(layerId);
            GC.KeepAlive(this);
        }

        public override void BeginDrawingForEdit(string editId, string layerId)
        {
            _miplApi.BeginDrawingForEdit(editId, layerId);
            GC.KeepAlive(this);
        }

        public override void BeginDrawingForEffectMask(string editId, string layerId, int effectMaskID)
        {
            _miplApi.BeginDrawingForEffectMask(editId, layerId, effectMaskID);
            GC.KeepAlive(this);
        }

        public override void StartStroke()
        {
            _miplApi.StartStroke();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Each point is sent with its own brush settings, so the settings can change from one
        /// point to the next.
        /// </summary>
        public override void Stroke(Offset point, RoundBrushSettings brushSetting)
        {
            _miplApi.Stroke(point, brushSetting);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// BrushModesEnum is converted to the native brush-mode representation by the static
        /// MiplApi.ToComposerBrushMode before it is sent; the converted value is what reaches the
        /// native call.
        /// </summary>
        public override void SetBrushMode(BrushModesEnum mode)
        {
            var brushMode = MiplApi.ToComposerBrushMode(mode);
            _miplApi.SetBrushMode(brushMode);
            GC.KeepAlive(this);
        }
        #endregion

        #region Brush Mask
        /// <summary>
        /// RestoreMask hands a mask id string back to MiplApi, while StoreMask, ClearMask, FillMask
        /// and InvertMask each return the string MiplApi produces for the resulting mask.
        /// </summary>
        public override void RestoreMask(string maskId)
        {
            _miplApi.RestoreMask(maskId);
            GC.KeepAlive(this);
        }

        public override string StoreMask()
        {
            var result = _miplApi.StoreMask();
            GC.KeepAlive(this);
            return result;
        }

        public override string ClearMask()
        {
            var result = _miplApi.ClearMask();
            GC.KeepAlive(this);
            return result;
        }

        public override string FillMask()
        {
            var result = _miplApi.FillMask();
            GC.KeepAlive(this);
            return result;
        }

        public override string InvertMask()
        {
            var result = _miplApi.InvertMask();
            GC.KeepAlive(this);
            return result;
        }

        public override void SetShowMask(bool showMask)
        {
            _miplApi.SetShowMask(showMask);
            GC.KeepAlive(this);
        }

        public override void CopyMask()
        {
            _miplApi.CopyMask();
            GC.KeepAlive(this);
        }

        public override void PasteMask()
        {
            _miplApi.PasteMask();
            GC.KeepAlive(this);
        }
        #endregion

        #region Brush Gradient
        /// <summary>
        /// All eight arguments are forwarded in the same order. Several neighbouring parameters are
        /// floats or bools, so swapping rotation, innerRadius and outerRadius, or invert,
        /// applyToPreview and subtract, would still compile but change the result.
        /// </summary>
        public override void AppendRadialGradient(
            Offset point,
            float rotation,
            float innerRadius,
            float outerRadius,
            float aspectRatio,
            bool invert,
            bool applyToPreview,
            bool subtract
        )
        {
            _miplApi.AppendRadialGradient(point, rotation, innerRadius, outerRadius, aspectRatio, invert, applyToPreview, subtract);
            GC.KeepAlive(this);
        }
        #endregion

        #region Brush Gradient
        /// <summary>
        /// Blend comes first here, before the point, unlike in AppendRadialGradient; applyToPreview
        /// and subtract are forwarded in the same order as there.
        /// </summary>
        public override void AppendGradient(float blend, Offset point, float rotation, bool applyToPreview, bool subtract)
        {
            _miplApi.AppendGradient(blend, point, rotation, applyToPreview, subtract);
            GC.KeepAlive(this);
        }
        #endregion

        #region Brush Luminosity
        /// <summary>
        /// The public name AppendLuminosity maps onto the MiplApi method AddLuminosity.
        /// </summary>
        public override void AppendLuminosity(LuminositySettings settings, bool applyToPreview)
        {
            _miplApi.AddLuminosity(settings, applyToPreview);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Forwards the layer id, masking type and subtract flag to the native call unchanged.
        /// </summary>
        public override void AppendMaskToAdjustmentLayer(string layerId, LayerMaskingType type, bool subtract)
        {
            _miplApi.AppendMaskToAdjustmentLayer(layerId, type, subtract);
            GC.KeepAlive(this);
        }

        public override void ResetLuminosityMask()
        {
            _miplApi.ResetLuminosityMask();
            GC.KeepAlive(this);
        }
        #endregion

        #region SAMMasking
        public override void FinishSAMPreviewMode()
        {
            _miplApi.FinishSAMPreviewMode();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// ToggleObjectAtPoint and PreviewObjectAtPoint both send a single point; the preview is
        /// routed to MiplApi.PreviewSAMAtPoint.
        /// </summary>
        public override void ToggleObjectAtPoint(Offset point)
        {
            _miplApi.ToggleObjectAtPoint(point);
            GC.KeepAlive(this);
        }

        public override void PreviewObjectAtPoint(Offset point)
        {
            _miplApi.PreviewSAMAtPoint(point);
            GC.KeepAlive(this);
        }

        public override void CancelMaskingPreview()
        {
            _miplApi.CancelMaskingPreview();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns a LuminositySettings value, the same type that AppendLuminosity accepts,
        /// computed natively from the layer and the integer point.
        /// </summary>
        public override LuminositySettings CalculateLuminosityBrackets(string layerId, IntPoint point)
        {
            var result = _miplApi.CalculateLuminosityBrackets(layerId, point);
            GC.KeepAlive(this);
            return result;
        }
        #endregion

        #region AdjustmentLayersState
        /// <summary>
        /// Returns the state string MiplApi produces for the layer; RestoreAdjustmentLayerState
        /// takes a layer id plus a state id string.
        /// </summary>
        public override string StoreAdjustmentLayerState(string layerId)
        {
            var result = _miplApi.StoreAdjustmentLayerState(layerId);
            GC.KeepAlive(this);
            return result;
        }

        public override void RestoreAdjustmentLayerState(string layerId, string stateId)
        {
            _miplApi.RestoreAdjustmentLayerState(layerId, stateId);
            GC.KeepAlive(this);
        }
        #endregion

        #region Erasing
        /// <summary>
        /// StoreErase returns an id string from MiplApi; RestoreErase hands an erase id string back
        /// to it.
        /// </summary>
        public override string StoreErase()
        {
            var result = _miplApi.StoreErase();
            GC.KeepAlive(this);
            return result;
        }

        public override void RestoreErase(string eraseId)
        {
            _miplApi.RestoreErase(eraseId);
            GC.KeepAlive(this);
        }
        #endregion

        #region Background removal
        /// <summary>
        /// The @ prefix allows the C# keyword object to be used as the parameter name; the
        /// AIMaskingObject is passed through without changes.
        /// </summary>
        public override void AddObjectMask(AIMaskingObject @object)
        {
            _miplApi.AddObjectMask(@object);
            GC.KeepAlive(this);
        }

        public override void TakeAwayObjectMask(AIMaskingObject @object)
        {
            _miplApi.TakeAwayObjectMask(@object);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Forwards the RefinementMode value directly, with no translation step, unlike
        /// SetBrushMode.
        /// </summary>
        public override void SetRefinementMode(RefinementMode mode)
        {
            _miplApi.SetRefinementMode(mode);
            GC.KeepAlive(this);
        }

        public override void SetTransparentBackground(bool isTransparent)
        {
            _miplApi.SetTransparentBackground(isTransparent);
            GC.KeepAlive(this);
        }
        #endregion

        #region Clone and Stamp
        /// <summary>
        /// The clone-and-stamp calls are separate native entry points: begin on a layer, set the
        /// clone and stamp points, preview or cancel the preview, finish, and store or restore by
        /// id string.
        /// </summary>
        public override void BeginCloneAndStampModeOnLayer(string layerId)
        {
            _miplApi.BeginCloneAndStampModeOnLayer(layerId);
            GC.KeepAlive(this);
        }

        public override void SetClonePoint(Offset clonePoint)
        {
            _miplApi.SetClonePoint(clonePoint);
            GC.KeepAlive(this);
        }

        public override void SetStampPoint(Offset stampPoint)
        {
            _miplApi.SetStampPoint(stampPoint);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The preview takes the same point and RoundBrushSettings pair as Stroke, but it goes to
        /// the separate Preview call.
        /// </summary>
        public override void Preview(Offset point, RoundBrushSettings brushSettings)
        {
            _miplApi.Preview(point, brushSettings);
            GC.KeepAlive(this);
        }

        public override void CancelPreview()
        {
            _miplApi.CancelPreview();
            GC.KeepAlive(this);
        }

        public override void FinishCloneAndStampMode()
        {
            _miplApi.FinishCloneAndStampMode();
            GC.KeepAlive(this);
        }

        public override string StoreCloneAndStamp()
        {
            var result = _miplApi.StoreCloneAndStamp();
            GC.KeepAlive(this);
            return result;
        }

        public override void RestoreCloneAndStamp(string cloneId)
        {
            _miplApi.RestoreCloneAndStamp(cloneId);
            GC.KeepAlive(this);
        }
        #endregion

        #region Compare (blind) mode
        public override void BeginCompareBlindMode()
        {
            _miplApi.BeginCompareBlindMode();
            GC.KeepAlive(this);
        }

        public override void FinishCompareBlindMode()
        {
            _miplApi.FinishCompareBlindMode();
            GC.KeepAlive(this);
        }
        #endregion

        #region White Balance
        /// <summary>
        /// Temperature and tint for the picked integer point on the given layer are computed
        /// natively and returned unchanged.
        /// </summary>
        public override TemperatureTint GetWhiteBalanceForPickedPoint(string layerId, IntPoint point)
        {
            var result = _miplApi.GetWhiteBalanceForPickedPoint(layerId, point);
            GC.KeepAlive(this);
            return result;
        }
        #endregion

        public override void FinishGenerateDataWithoutCrop()
        {
            _miplApi.FinishGenerateDataWithoutCrop();
            GC.KeepAlive(this);
        }

        public override ImgMetadata GetMetadata(string layerid)
        {
            var result = _miplApi.GetMetadata(layerid);
            GC.KeepAlive(this);
            return result;
        }

        public override void DisableHighResolution()
        {
            _miplApi.DisableHighResolution();
            GC.KeepAlive(this);
        }

        public override void EnableHighResolution()
        {
            _miplApi.EnableHighResolution();
            GC.KeepAlive(this);
        }

        public override void SetShowHotPixels(bool isShow)
        {
            _miplApi.SetShowHotPixels(isShow);
            GC.KeepAlive(this);
        }

        public override void SetShowColdPixels(bool isShow)
        {
            _miplApi.SetShowColdPixels(isShow);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The boolean comes from MiplApi; the tool names are passed as an IEnumerable without
        /// being enumerated here.
        /// </summary>
        public override bool SetLockedPaidTools(IEnumerable<string> lockedTools)
        {
            var result = _miplApi.SetLockedPaidTools(lockedTools);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Because this reads only a field and makes no native call, it is the one accessor here
        /// that does not need GC.KeepAlive.
        /// </summary>
        public override string GetMiplImageId() => _miplImageId;

        public override void StartSetup()
        {
            _miplApi.StartSetup();
            GC.KeepAlive(this);
        }

        public override void FinishSetup()
        {
            _miplApi.FinishSetup();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The returned pointer is an unmanaged address that the garbage collector does not track.
        /// The KeepAlive here only covers this call, so holding the pointer does not keep this
        /// Composer reachable.
        /// </summary>
        internal unsafe mipl.Composer* GetMiplComposer()
        {
            var result = _miplApi.GetMiplComposer();
            GC.KeepAlive(this);
            return result;
        }

        #region Native callbacks
        /// <summary>
        /// Each Create*Callback method follows the same three steps: it wraps a private handler in
        /// a typed delegate, roots the delegate, and converts it into a function pointer that
        /// native code can call.
        /// </summary>
        private unsafe IntPtr CreateColorPickerCallback()
        {
            var callback = new ColorPickerDelegate(RaiseMiplColorPickerRequested);
            // A normal GCHandle stops the delegate from being collected while native code may
            // still call through its pointer. The handle is not stored, so the delegate stays
            // rooted for the life of the process.
            GCHandle.Alloc(callback);
            // The pointer is valid only while the delegate is alive, which is why the
            // GCHandle.Alloc must come before it.
            var pointer = Marshal.GetFunctionPointerForDelegate(callback);
            GC.KeepAlive(this);
            return pointer;
        }

        private unsafe IntPtr CreateObtainAiMaskingCallback()
        {
            var callback = new ObtainAiMaskingDelegate(RaiseAiMaskingObtained);
            GCHandle.Alloc(callback);
            var pointer = Marshal.GetFunctionPointerForDelegate(callback);
            GC.KeepAlive(this);
            return pointer;
        }

        private unsafe IntPtr CreatePersonsListCallback()
        {
            var callback = new PersonsListDelegate(RaisePersonsListUpdated);
            GCHandle.Alloc(callback);
            var pointer = Marshal.GetFunctionPointerForDelegate(callback);
            GC.KeepAlive(this);
            return pointer;
        }

        /// <summary>
        /// Uses the same ObtainAiMaskingDelegate signature as CreateObtainAiMaskingCallback but
        /// binds a different handler, so native code receives two distinct pointers with the same
        /// shape.
        /// </summary>
        private unsafe IntPtr CreateBackgroundRemovalCallback()
        {
            var callback = new ObtainAiMaskingDelegate(RaiseBackgroundRemovalObtained);
            GCHandle.Alloc(callback);
            var pointer = Marshal.GetFunctionPointerForDelegate(callback);
            GC.KeepAlive(this);
            return pointer;
        }

        /// <summary>
        /// The callback signature has a U1-marshalled bool, so the native side's single-byte flag
        /// arrives as a managed bool.
        /// </summary>
        private IntPtr CreateHasAiObjectCallback()
        {
            var callback = new HasAiObjectDelegate(RaiseHasAiObjectObtained);
            GCHandle.Alloc(callback);
            var pointer = Marshal.GetFunctionPointerForDelegate(callback);
            GC.KeepAlive(this);
            return pointer;
        }

        /// <summary>
        /// The int status from native code is passed through RaiseContextStatusChanged to
        /// BaseComposer.RaiseSetContextStatusChanged.
        /// </summary>
        private IntPtr CreateContextCompletionCallback()
        {
            var callback = new CompletionDelegate(RaiseContextStatusChanged);
            GCHandle.Alloc(callback);
            var pointer = Marshal.GetFunctionPointerForDelegate(callback);
            GC.KeepAlive(this);
            return pointer;
        }
        #endregion

        #region Event raising
        /// <summary>
        /// These private handlers can be bound as delegate targets, and each one forwards to a
        /// BaseComposer raiser, in some cases one with a different name.
        /// </summary>
        private void RaiseMiplObtainAiMaskingRequested()
        {
            base.RaiseObtainAiMaskingRequested();
        }

        private void RaiseHasAiObjectObtained(bool isHasAiObject)
        {
            base.RaiseHasAiObject(isHasAiObject);
        }

        private void RaiseBackgroundRemoved(bool isRemoved)
        {
            base.RaiseBackgroundRemoved();
        }

        private void RaiseMaskBackgroundRemoved(bool isRemoved)
        {
            base.RaiseMaskBackgroundRemoved();
        }

        private void RaiseStateRestored(int state)
        {
            base.RaiseStateRestored(state);
        }

        private void RaiseStateReseted()
        {
            base.RaiseStateReseted();
        }

        /// <summary>
        /// Maps a native preset status code onto BaseComposer.RaisePresetApplyingStatusChanged,
        /// passing the int through unchanged.
        /// </summary>
        private void RaisePresetStatusChanged(int status)
        {
            base.RaisePresetApplyingStatusChanged(status);
        }

        private void RaiseContextStatusChanged(int status)
        {
            base.RaiseSetContextStatusChanged(status);
        }

        private void RaiseMiplStrokeFinished()
        {
            base.RaiseStrokeFinished();
        }

        private void RaiseMiplBrushRendered()
        {
            base.RaiseBrushRendered();
        }

        private void RaiseMiplDrawingFinished()
        {
            base.RaiseDrawingFinished();
        }

        /// <summary>
        /// Forwards the native export flag to BaseComposer.RaiseExportStatusChanged.
        /// </summary>
        private void RaiseExportStatusRequested(bool status)
        {
            base.RaiseExportStatusChanged(status);
        }

        private void RaiseCropFinished()
        {
            base.RaiseCropFinished();
        }
        #endregion

        #region Native delegates
        /// <summary>
        /// These delegate types describe the native callback signatures; a pointer argument refers
        /// to unmanaged memory that native code passes in.
        /// </summary>
        private unsafe delegate void AutoCropDelegate(NativeDetectionResult* detection, float x, float y);
        /// <summary>
        /// MarshalAs U1 marshals the bool as a single byte rather than the default four-byte Win32
        /// BOOL for delegate parameters, to match a one-byte native bool.
        /// </summary>
        private delegate void BackgroundDelegate([MarshalAs(UnmanagedType.U1)] bool isRemoved);
        private unsafe delegate void ColorPickerDelegate(mipl.RenderedData* data);
        private delegate void CompletionDelegate(int status);
        private unsafe delegate void CreatePresetDelegate(mipl.PresetInfo* presetInfo);
        private unsafe delegate void CropDelegate(mipl.RenderedData* data);
        private delegate void CropFinishedDelegate();
        private delegate void DetectSAMPreviewCallback([MarshalAs(UnmanagedType.U1)] bool isDetected);
        private unsafe delegate void DetectionDelegate(NativeDetectionResult* detection);
        private delegate void EventDelegate();
        private unsafe delegate void ExportDelegate(mipl.RenderedData* data);
        private delegate void ExportStatusDelegate([MarshalAs(UnmanagedType.U1)] bool status);
        private delegate void HasAiObjectDelegate([MarshalAs(UnmanagedType.U1)] bool isHasAiObject);
        private unsafe delegate void HistogramDataDelegate(NativeHistogramData* histogram);
        private unsafe delegate void ImageDataDelegate(mipl.RenderedData* data);
        private unsafe delegate void ImageDetectionDelegate(NativeDetectionResult* detection);
        private unsafe delegate void ImageLowDataDelegate(mipl.RenderedData* data);
        private unsafe delegate void ImageStateDelegate(mipl.StateInfo* state);
        private unsafe delegate void LayerDetectionDelegate(NativeDetectionResult* detection);
        private delegate void LuminosityInitCallback([MarshalAs(UnmanagedType.U1)] bool isInitialized);
        /// <summary>
        /// This shape is shared by the AI-masking and background-removal callbacks; both receive a
        /// pointer to a NativeAiMaskingResult.
        /// </summary>
        private unsafe delegate void ObtainAiMaskingDelegate(NativeAiMaskingResult* result);
        private unsafe delegate void PersonsListDelegate(NativePersonsList* persons);
        #endregion
    }
}
