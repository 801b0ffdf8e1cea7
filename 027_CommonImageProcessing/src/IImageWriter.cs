namespace Common.ImageProcessing
{
    /// <summary>
    /// Writes images through the image engine.
    /// </summary>
    public interface IImageWriter
    {
    }
}
