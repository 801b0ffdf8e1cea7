// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace std
{
    /// <summary>
    /// Holds an owning pointer to a brush controller.
    /// The first word is the engine object, as in a C++ smart pointer.
    /// </summary>
    public unsafe struct BrushControllerPointer
    {
        public mipl.BrushController* Pointer;
    }
}
