// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/CyraTo.
namespace std
{
    /// <summary>
    /// Owns one engine image; the image is the first word.
    /// </summary>
    public unsafe struct NativeImageData
    {
        public mipl.NativeImage* Pointer;

        /// <summary>
        /// Frees the image, its pixels and this holder.
        /// </summary>
        public static void del(NativeImageData* data)
        {
            if (data == null)
                return;

            CyraTo.NativeMethods.FreeImage((mipl.NativeImageBase*)data->Pointer);
            System.Runtime.InteropServices.NativeMemory.Free(data);
        }
    }
}
