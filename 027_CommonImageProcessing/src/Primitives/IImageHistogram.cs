namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// The histogram of an image the engine rendered.
    /// </summary>
    public interface IImageHistogram
    {
    }
}
