using Common.ImageProcessing.Base;
using Common.ImageProcessing.Primitives;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ImageProcessing
{
    internal partial class Composer
    {
        /// <summary>
        /// Handles of the callbacks made here; freed on Dispose, once the engine can no longer
        /// call them.
        /// </summary>
        private readonly List<GCHandle> _callbackHandles = new List<GCHandle>();

        /// <summary>
        /// The composer of the engine's image. The engine reports back through function pointers
        /// to the Raise methods, with the native arguments of the delegate types below.
        /// </summary>
        internal unsafe Composer(MiplApi miplApi, string colorProfile)
        {
            _miplApi = miplApi ?? throw new ArgumentNullException(nameof(miplApi));
            _miplImageId = miplApi.ImageId;
            _colorPickerCallback = CreateColorPickerCallback();
            _obtainAiMaskingCallback = CreateObtainAiMaskingCallback();
            _backgroundRemovalCallback = CreateBackgroundRemovalCallback();
            _hasAiObjectCallback = CreateHasAiObjectCallback();
            _setContextCallback = CreateContextCompletionCallback();
            _personsListCallback = CreatePersonsListCallback();
            _miplApi.SetCallbacks(new mipl.ComposerCallbacks
            {
                StateChanged = CreateCallback(new ImageStateDelegate(RaiseMiplStateChanged)),
                StateRestored = CreateCallback(new CompletionDelegate(RaiseStateRestored)),
                StateReseted = CreateCallback(new EventDelegate(RaiseStateReseted)),
                PresetApplyingStatus = CreateCallback(new CompletionDelegate(RaisePresetStatusChanged)),
                ContextCompletion = _setContextCallback,
                StrokeFinished = CreateCallback(new EventDelegate(RaiseMiplStrokeFinished)),
                BrushRendered = CreateCallback(new EventDelegate(RaiseMiplBrushRendered)),
                DrawingFinished = CreateCallback(new EventDelegate(RaiseMiplDrawingFinished)),
                ColorPicker = _colorPickerCallback,
                ObtainAiMasking = _obtainAiMaskingCallback,
                HasAiObject = _hasAiObjectCallback,
                BackgroundRemoval = _backgroundRemovalCallback,
                BackgroundRemoved = CreateCallback(new BackgroundDelegate(RaiseBackgroundRemoved)),
                MaskBackgroundRemoved = CreateCallback(new BackgroundDelegate(RaiseMaskBackgroundRemoved)),
                LuminosityInitialized = CreateCallback(new LuminosityInitCallback(RaiseLuminosityMaskingInitialized)),
                SAMPreviewsDetected = CreateCallback(new DetectSAMPreviewCallback(RaiseSAMPreviewsDetected)),
                PersonsList = _personsListCallback,
                ExportStatus = CreateCallback(new ExportStatusDelegate(RaiseExportStatusRequested)),
                CropFinished = CreateCallback(new CropFinishedDelegate(RaiseCropFinished))
            });
            SetColorProfile(colorProfile);
        }

        /// <summary>
        /// Loads the image the composer was made for, with the saved state in stateSettings. An
        /// image the engine cannot read leaves the composer without layers.
        /// </summary>
        public void StartLoadImage(StateSettings stateSettings, IEnumerable<string> lockedTools, bool skipDump)
        {
            _miplApi.LoadImage(stateSettings, lockedTools, skipDump);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Null when the engine cannot read the image at the path.
        /// </summary>
        public ILayer CreateLayer(string filePath, float opacity, IMiplBlendMode blendMode, ScaleMode scaleMode)
        {
            var layerId = _miplApi.CreateLayer(filePath, opacity, blendMode, scaleMode);
            GC.KeepAlive(this);
            return layerId == null ? null : new Layer(layerId, _miplApi, false);
        }

        public void RestoreState(string stateId)
        {
            _miplApi.RestoreState(stateId);
            GC.KeepAlive(this);
        }

        public void ResetState()
        {
            _miplApi.ResetState();
            GC.KeepAlive(this);
        }

        public void FinishDrawing()
        {
            _miplApi.FinishDrawing();
            GC.KeepAlive(this);
        }

        public void FinishStroke()
        {
            _miplApi.FinishStroke();
            GC.KeepAlive(this);
        }

        public void SetMaskPreviewSize(IntSize size)
        {
            _miplApi.SetMaskPreviewSize(size);
            GC.KeepAlive(this);
        }

        public void SetColorProfile(string colorProfile)
        {
            _colorProfile = colorProfile;
            _miplApi.SetColorProfile(colorProfile);
            GC.KeepAlive(this);
        }

        public void InitLuminosityMasking()
        {
            _miplApi.InitLuminosityMasking();
            GC.KeepAlive(this);
        }

        public void StartDetectSAMPreview()
        {
            _miplApi.StartDetectSAMPreview();
            GC.KeepAlive(this);
        }

        public void ObtainAiMaskingObjects()
        {
            _miplApi.ObtainAiMaskingObjects();
            GC.KeepAlive(this);
        }

        public void HasAiObject(AIMaskingObject @object)
        {
            _miplApi.HasAiObject(@object);
            GC.KeepAlive(this);
        }

        public void RemoveBackgroundForObject(AIMaskingObject @object)
        {
            _miplApi.RemoveBackgroundForObject(@object);
            GC.KeepAlive(this);
        }

        public void StartBackgroundRemovalPreview()
        {
            _miplApi.StartBackgroundRemovalPreview();
            GC.KeepAlive(this);
        }

        public void RemoveBackgroundForMask()
        {
            _miplApi.RemoveBackgroundForMask();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Releases the engine, then the callbacks it could call; a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            _miplApi.Dispose();
            foreach (var handle in _callbackHandles)
                handle.Free();
            _callbackHandles.Clear();
        }

        private IntPtr CreateCallback(Delegate callback)
        {
            _callbackHandles.Add(GCHandle.Alloc(callback));
            return Marshal.GetFunctionPointerForDelegate(callback);
        }

        #region Event raising
        private unsafe void RaiseMiplStateChanged(mipl.StateInfo* state)
        {
            base.RaiseStateChanged(new CreatedImageState(Marshal.PtrToStringUTF8((IntPtr)state->State)));
        }

        private unsafe void RaiseAiMaskingObtained(NativeAiMaskingResult* result)
        {
            base.RaiseAiMaskingObtained(ToMaskingObjects(result));
        }

        private unsafe void RaiseBackgroundRemovalObtained(NativeAiMaskingResult* result)
        {
            base.RaiseBackgroundRemovalObtained(ToMaskingObjects(result));
        }

        /// <summary>
        /// The picked colour reaches the editor as an image info, which the composer's interface
        /// does not carry yet; the stand-in engine never calls this.
        /// </summary>
        private unsafe void RaiseMiplColorPickerRequested(mipl.RenderedData* data)
        {
            throw new NotSupportedException("The composer does not pass colour picker data on.");
        }

        /// <summary>
        /// The persons list reaches the editor as Person objects, which the composer's interface
        /// does not carry yet; the stand-in engine, which finds no persons, never calls this.
        /// </summary>
        private unsafe void RaisePersonsListUpdated(NativePersonsList* persons)
        {
            throw new NotSupportedException("The composer does not pass persons lists on.");
        }

        private static unsafe IReadOnlyCollection<AIMaskingObject> ToMaskingObjects(NativeAiMaskingResult* result)
        {
            var objects = new List<AIMaskingObject>(result->Count);
            for (int i = 0; i < result->Count; i++)
                objects.Add((AIMaskingObject)result->Objects[i]);
            return objects;
        }
        #endregion
    }
}
