// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace ImageProcessing
{
    /// <summary>
    /// The objects AI masking found: Count values of AIMaskingObject. It is valid only during the
    /// callback.
    /// </summary>
    public unsafe struct NativeAiMaskingResult
    {
        public int Count;
        public int* Objects;
    }
}
