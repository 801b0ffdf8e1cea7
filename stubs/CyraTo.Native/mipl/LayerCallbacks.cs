// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
using System;

namespace mipl
{
    /// <summary>
    /// The function pointers by which the engine reports back about one layer. Zero means nobody
    /// listens.
    /// </summary>
    public struct LayerCallbacks
    {
        public IntPtr ToolRender;
        public IntPtr AddEdit;
        public IntPtr SetEdit;
        public IntPtr ResetEditCollection;
        public IntPtr RestoreEditCollection;
        public IntPtr EraseWires;
        public IntPtr EraseDust;
        public IntPtr EraseMasked;
        public IntPtr MaskPreview;
    }
}
