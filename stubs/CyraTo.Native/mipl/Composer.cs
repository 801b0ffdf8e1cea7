// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace mipl
{
    /// <summary>
    /// The engine's composer object as native callers see it: the size of the image it holds
    /// (0 before an image is loaded).
    /// </summary>
    public struct Composer
    {
        public int Width;
        public int Height;
    }
}
