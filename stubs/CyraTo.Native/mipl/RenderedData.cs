// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace mipl
{
    /// <summary>
    /// A rendered image handed to a callback: its size, its pixels (four 32-bit floats a pixel,
    /// red, green, blue and alpha from 0 to 1, row by row), the part of the image it shows (in
    /// image pixels) and, when the editor compares, the same part of the original image (null
    /// otherwise). It is valid only during the callback.
    /// </summary>
    public unsafe struct RenderedData
    {
        public int Width;
        public int Height;
        public float* Data;
        public int RectX;
        public int RectY;
        public int RectWidth;
        public int RectHeight;
        public RenderedData* Compare;
    }
}
