namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// The engine's status of an erase (inpainting) task, in the engine's order.
    /// </summary>
    public enum InpaintTaskStatus
    {
        Success,
        UnsupportedFormat,
        SizesMismatch
    }
}
