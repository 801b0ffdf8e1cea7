// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace ImageProcessing
{
    /// <summary>
    /// The persons the engine found in an image: how many. The stand-in engine finds none, as it
    /// carries no detection model.
    /// </summary>
    public struct NativePersonsList
    {
        public int Count;
    }
}
