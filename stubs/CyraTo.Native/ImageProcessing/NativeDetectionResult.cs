// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace ImageProcessing
{
    /// <summary>
    /// What a detection found: how many regions. The stand-in engine detects nothing, as it
    /// carries no detection model.
    /// </summary>
    public struct NativeDetectionResult
    {
        public int Count;
    }
}
