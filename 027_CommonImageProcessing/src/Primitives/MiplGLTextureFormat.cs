namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// The pixel layout of engine data: one or three 32-bit float channels.
    /// </summary>
    public enum MiplGLTextureFormat
    {
        R32F,
        RGB32F
    }
}
