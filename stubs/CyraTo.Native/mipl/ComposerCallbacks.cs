// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
using System;

namespace mipl
{
    /// <summary>
    /// The function pointers by which a composer's engine reports back. Zero means nobody
    /// listens. Each is called with the native arguments of its delegate in Composer: a status
    /// (int), a one-byte bool, or a pointer valid only during the call.
    /// </summary>
    public struct ComposerCallbacks
    {
        public IntPtr StateChanged;
        public IntPtr StateRestored;
        public IntPtr StateReseted;
        public IntPtr PresetApplyingStatus;
        public IntPtr ContextCompletion;
        public IntPtr StrokeFinished;
        public IntPtr BrushRendered;
        public IntPtr DrawingFinished;
        public IntPtr ColorPicker;
        public IntPtr ObtainAiMasking;
        public IntPtr HasAiObject;
        public IntPtr BackgroundRemoval;
        public IntPtr BackgroundRemoved;
        public IntPtr MaskBackgroundRemoved;
        public IntPtr LuminosityInitialized;
        public IntPtr SAMPreviewsDetected;
        public IntPtr PersonsList;
        public IntPtr ExportStatus;
        public IntPtr CropFinished;
        public IntPtr ImageData;
        public IntPtr LowImageData;
        public IntPtr Histogram;
        public IntPtr Export;
        public IntPtr CropEnter;
        public IntPtr ImageDetection;
        public IntPtr HorizonDetection;
        public IntPtr AutoCrop;
        public IntPtr PresetCreated;
    }
}
