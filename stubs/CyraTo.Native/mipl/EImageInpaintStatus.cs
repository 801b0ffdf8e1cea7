// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
namespace mipl
{
    /// <summary>
    /// The engine's status of an erase (inpainting) task.
    /// </summary>
    public enum EImageInpaintStatus
    {
        SUCCESS,
        UNSUPPORTED_FORMAT,
        MASK_AND_SOURCE_SIZES_NOT_MATCH
    }
}
