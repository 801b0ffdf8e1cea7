// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace mipl
{
    /// <summary>
    /// Paints into a mask. It starts with BaseBrushController, so a pointer to it may be read as a
    /// BaseBrushController pointer. SavedMask is the copy kept by the last save, null before it.
    /// </summary>
    public unsafe struct BrushController
    {
        public BaseBrushController Base;
        public MaskImage* Mask;
        public MaskImage* SavedMask;
    }
}
