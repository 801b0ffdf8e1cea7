// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace ImageProcessing
{
    /// <summary>
    /// The persons the engine found in an image: Count previews and, for each, the kind of group
    /// (a value of PersonGroupType). It is valid only during the callback.
    /// </summary>
    public unsafe struct NativePersonsList
    {
        public int Count;
        public mipl.RenderedData* Previews;
        public int* Groups;
    }
}
