// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace std
{
    /// <summary>
    /// What a layer's tool callback reports: the name of the tool (UTF-8, null-terminated) that
    /// was rendered or added. It is valid only during the callback.
    /// </summary>
    public unsafe struct NativeToolRender
    {
        public sbyte* ToolName;
    }
}
