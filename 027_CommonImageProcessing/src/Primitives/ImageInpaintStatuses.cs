namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// The result of an erase (inpainting) run.
    /// </summary>
    public enum ImageInpaintStatuses
    {
        Success,
        UnsupportedFormat,
        SizesMismatch,
        TooWide
    }
}
