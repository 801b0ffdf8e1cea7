// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace std
{
    /// <summary>
    /// Holds the base view of NativeMaskPreview; same layout.
    /// The first word is the engine object, as in a C++ smart pointer.
    /// </summary>
    public unsafe struct NativeMaskPreviewBase
    {
        public mipl.NativeImageBase* Pointer;
    }
}
