// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace mipl
{
    /// <summary>
    /// A dumped engine state handed to a callback: the state as UTF-8 text, null-terminated. It
    /// is valid only during the callback.
    /// </summary>
    public unsafe struct StateInfo
    {
        public sbyte* State;
    }
}
