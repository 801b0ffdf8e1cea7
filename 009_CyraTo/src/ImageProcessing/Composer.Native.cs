using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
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
                CropFinished = CreateCallback(new CropFinishedDelegate(RaiseCropFinished)),
                ImageData = CreateCallback(new ImageDataDelegate(RaiseMiplImageDataChanged)),
                LowImageData = CreateCallback(new ImageLowDataDelegate(RaiseMiplLowImageDataChanged)),
                Histogram = CreateCallback(new HistogramDataDelegate(RaiseMiplHistogramChanged)),
                Export = CreateCallback(new ExportDelegate(RaiseMiplExportRequested)),
                CropEnter = CreateCallback(new CropDelegate(RaiseMiplCropEnterRequested)),
                ImageDetection = CreateCallback(new ImageDetectionDelegate(RaiseMiplImageDetectionChanged)),
                HorizonDetection = CreateCallback(new DetectionDelegate(RaiseMiplAutoHorizonAngleChanged)),
                AutoCrop = CreateCallback(new AutoCropDelegate(RaiseMiplAutoCropRectChanged)),
                PresetCreated = CreateCallback(new CreatePresetDelegate(RaiseMiplPresetCreated))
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
        /// Asks the engine to render what the editor shows: first the whole image at low
        /// resolution (LowImageDataChanged), then, unless high resolution is off, the part in view
        /// at the size it is shown (ImageDataChanged), with the histogram. SetContextStatusChanged
        /// follows the work.
        /// </summary>
        public void SetContext(ImageContext context)
        {
            ArgumentNullException.ThrowIfNull(context);
            _miplApi.SetContext(context.Size, context.ROI);
            GC.KeepAlive(this);
        }

        #region Presets and crop

        /// <summary>
        /// Applies the stored preset to the image's edits, leaving out the locked tools; the
        /// preset then counts as the image's own (GetPresetInfo) until something else changes.
        /// </summary>
        public void ApplyWhitePreset(PresetSettings settings, IEnumerable<string> lockedTools)
        {
            _miplApi.ApplyWhitePreset(settings, lockedTools);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Stores the image's edits as a new preset in the folder; PresetCreated names it.
        /// </summary>
        public void CreatePreset(SavePresetSettings settings)
        {
            _miplApi.CreatePreset(settings);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// A copy of the engine's crop; the caller may change it and set it again.
        /// </summary>
        public ICropAdjustment GetCropDescription()
        {
            var result = new CropDescription(_miplApi.GetCropAngle(), _miplApi.GetCropRect());
            GC.KeepAlive(this);
            return result;
        }

        public void SetCropDescription(ICropAdjustment cropAdjustment)
        {
            ArgumentNullException.ThrowIfNull(cropAdjustment);
            _miplApi.SetCropAngle(cropAdjustment.CropAngle);
            _miplApi.SetCropRect(cropAdjustment.CropRect);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The preset applied to a copy of the image as it is now, rendered within the size with
        /// the crop given; the image itself does not change.
        /// </summary>
        internal ICommonImageInfo CreatePresetPreview(PresetSettings presetSettings, IntSize size, ICropAdjustment cropAdjustment)
        {
            ArgumentNullException.ThrowIfNull(cropAdjustment);
            MiplApi.RenderedImage image = _miplApi.RenderPresetPreview(presetSettings, size, cropAdjustment.CropAngle);
            GC.KeepAlive(this);
            return new CreatedImageInfo(image.Width, image.Height, image.Pixels, image.Rect);
        }

        #endregion

        #region Export and partial renders

        /// <summary>
        /// Renders the whole image at the size for export; ExportRequested hands it over.
        /// </summary>
        public void GenerateDataForExport(IntSize size, bool saveTransparency)
        {
            _miplApi.GenerateDataForExport(size, saveTransparency);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Writes the image as a DNG file; ExportStatusRequested tells whether it was written.
        /// </summary>
        public void ExportCurrentImageToDNG(string path)
        {
            _miplApi.ExportToDNG(path);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Renders the pixels of the layer around the centre, at their own scale, for the colour
        /// picker; ColorPickerImageDataChanged hands them over.
        /// </summary>
        public void GenerateDataForPartialImage(string layerId, IntSize size, IntPoint imageCenter)
        {
            _miplApi.GenerateDataForPartialImage(layerId, size, imageCenter);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Renders the whole image without its crop within the size, for the crop tool;
        /// CropEnterRequested hands it over. FinishGenerateDataWithoutCrop ends the crop tool.
        /// </summary>
        public void GenerateDataWithoutCrop(IntSize maxImageSize)
        {
            _miplApi.GenerateDataWithoutCrop(maxImageSize);
            GC.KeepAlive(this);
        }

        #endregion

        #region Detection and people

        /// <summary>
        /// What the engine finds in the layer's image reaches ImageDetectionChanged.
        /// </summary>
        public void GetImageDetection(string layerId)
        {
            _miplApi.DetectObjects(layerId);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The crop angle that levels the horizon of the layer's image reaches
        /// AutoHorizonAngleChanged.
        /// </summary>
        public void GetAutoHorizonAngle(string layerId)
        {
            _miplApi.DetectHorizon(layerId);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The engine finds where the subject of the layer's image lies; the largest crop of the
        /// aspect (aspectX:aspectY, free when either is not above 0) within the original size,
        /// centred there as far as it fits, reaches AutoCropRectChanged.
        /// </summary>
        public void GetAutoCropRect(string layerId, float aspectX, float aspectY, IntSize originalSize)
        {
            _aspectX = aspectX;
            _aspectY = aspectY;
            _originalSize = originalSize;
            _miplApi.DetectSubject(layerId);
            GC.KeepAlive(this);
        }

        public IReadOnlyCollection<EditGroupWithPersonalLayers> GetPeopleLayers()
        {
            var result = _miplApi.GetPeopleLayers();
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The persons the engine finds, each with a preview of the size, reach
        /// PersonsListUpdated.
        /// </summary>
        public void GetPersonsList(IntSize previewSize)
        {
            _miplApi.FindPersons(previewSize);
            GC.KeepAlive(this);
        }

        #endregion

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

        private unsafe void RaiseMiplColorPickerRequested(mipl.RenderedData* data)
        {
            base.RaiseColorPickerImageDataChanged(CreatedImageInfo.Copy(data));
        }

        private unsafe void RaisePersonsListUpdated(NativePersonsList* persons)
        {
            var list = new List<Person>(persons->Count);
            for (int i = 0; i < persons->Count; i++)
                list.Add(new Person(CreatedImageInfo.Copy(&persons->Previews[i]), (PersonGroupType)persons->Groups[i]));
            base.RaisePersonsListUpdated(list);
        }

        /// <summary>
        /// The compare image comes with the image only while the editor compares.
        /// </summary>
        private unsafe void RaiseMiplImageDataChanged(mipl.RenderedData* data)
        {
            base.RaiseImageDataChanged(CreatedImageInfo.Copy(data), data->Compare == null ? null : CreatedImageInfo.Copy(data->Compare));
        }

        private unsafe void RaiseMiplLowImageDataChanged(mipl.RenderedData* data)
        {
            base.RaiseLowImageDataChanged(CreatedImageInfo.Copy(data), data->Compare == null ? null : CreatedImageInfo.Copy(data->Compare));
        }

        private unsafe void RaiseMiplHistogramChanged(NativeHistogramData* histogram)
        {
            base.RaiseHistogramChanged(ImageHistogram.Copy(histogram));
        }

        private unsafe void RaiseMiplExportRequested(mipl.RenderedData* data)
        {
            base.RaiseExportRequested(new ExportImageInfo(CreatedImageInfo.Copy(data)));
        }

        private unsafe void RaiseMiplCropEnterRequested(mipl.RenderedData* data)
        {
            base.RaiseCropEnterRequested(CreatedImageInfo.Copy(data));
        }

        private unsafe void RaiseMiplImageDetectionChanged(NativeDetectionResult* detection)
        {
            base.RaiseImageDetectionChanged(LayerDetection.Copy(detection));
        }

        private unsafe void RaiseMiplAutoHorizonAngleChanged(NativeDetectionResult* detection)
        {
            base.RaiseAutoHorizonAngleChanged(detection->Angle);
        }

        /// <summary>
        /// The engine reports the subject's centre as shares of the image's width and height;
        /// the crop is worked out from the aspect and size GetAutoCropRect was given.
        /// </summary>
        private unsafe void RaiseMiplAutoCropRectChanged(NativeDetectionResult* detection, float x, float y)
        {
            base.RaiseAutoCropRectChanged(GetAutoCropRect(x, y));
        }

        private unsafe void RaiseMiplPresetCreated(mipl.PresetInfo* presetInfo)
        {
            base.RaisePresetCreated(new PresetInfo(Marshal.PtrToStringUTF8((IntPtr)presetInfo->Uuid), presetInfo->Amount,
                Marshal.PtrToStringUTF8((IntPtr)presetInfo->Folder)));
        }

        /// <summary>
        /// The largest rectangle of the aspect within the original size (the whole of it for a
        /// free aspect), centred on the point as far as it stays inside; empty for an empty size.
        /// </summary>
        private IntRect GetAutoCropRect(float centerX, float centerY)
        {
            int width = _originalSize.Width;
            int height = _originalSize.Height;
            if (_originalSize.IsEmpty)
                return new IntRect(0, 0, 0, 0);

            int cropWidth = width;
            int cropHeight = height;
            if (_aspectX > 0f && _aspectY > 0f)
            {
                if ((double)width * _aspectY > (double)height * _aspectX)
                    cropWidth = Math.Clamp((int)Math.Round(height * (double)_aspectX / _aspectY), 1, width);
                else
                    cropHeight = Math.Clamp((int)Math.Round(width * (double)_aspectY / _aspectX), 1, height);
            }

            int left = Math.Clamp((int)Math.Round(centerX * width - cropWidth / 2.0), 0, width - cropWidth);
            int top = Math.Clamp((int)Math.Round(centerY * height - cropHeight / 2.0), 0, height - cropHeight);
            return new IntRect(left, top, cropWidth, cropHeight);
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
