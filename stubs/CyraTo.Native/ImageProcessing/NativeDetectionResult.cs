// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace ImageProcessing
{
    /// <summary>
    /// What a detection found: Count kinds of object (values of AIMaskingObject), and for a
    /// horizon detection the angle in degrees that levels the horizon. It is valid only during
    /// the callback.
    /// </summary>
    public unsafe struct NativeDetectionResult
    {
        public int Count;
        public int* Objects;
        public float Angle;
    }
}
