namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// How an image is mapped onto a new layer.
    /// </summary>
    public enum ImageMappingModes
    {
    }
}
