// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace ImageProcessing
{
    /// <summary>
    /// A luminance histogram: 256 counts. It is valid only during the callback.
    /// </summary>
    public unsafe struct NativeHistogramData
    {
        public fixed uint Counts[256];
    }
}
