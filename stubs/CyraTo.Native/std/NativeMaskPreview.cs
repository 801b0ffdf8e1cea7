// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace std
{
    /// <summary>
    /// Holds an owning pointer to the preview image of a mask.
    /// The first word is the engine object, as in a C++ smart pointer.
    /// </summary>
    public unsafe struct NativeMaskPreview
    {
        public mipl.NativeImageBase* Pointer;
    }
}
