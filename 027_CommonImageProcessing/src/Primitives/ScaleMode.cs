namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// How a layer's image is fitted to the base image.
    /// </summary>
    public enum ScaleMode
    {
        AspectFit,
        AspectFill,
        ScaleToFill
    }
}
