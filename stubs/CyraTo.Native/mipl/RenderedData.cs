// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace mipl
{
    /// <summary>
    /// A rendered image handed to a callback: its size and its pixels, three 32-bit floats a
    /// pixel, row by row. It is valid only during the callback.
    /// </summary>
    public unsafe struct RenderedData
    {
        public int Width;
        public int Height;
        public float* Data;
    }
}
