// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace std
{
    /// <summary>
    /// The read view of NativeImageData; same layout, the image is the first word.
    /// </summary>
    public unsafe struct NativeImageSource
    {
        public mipl.NativeImage* Pointer;

        public static mipl.NativeImage* get(NativeImageSource* source)
        {
            return source == null ? null : source->Pointer;
        }
    }
}
