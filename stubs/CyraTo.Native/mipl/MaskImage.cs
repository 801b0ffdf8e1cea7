// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace mipl
{
    /// <summary>
    /// An engine mask (one float channel, 0 = unmasked, 1 = masked). It starts with the
    /// NativeImageBase header, so a pointer to it may be read as a NativeImageBase pointer.
    /// </summary>
    public struct MaskImage
    {
        public NativeImageBase Image;
    }
}
