namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// An image produced by the image engine.
    /// </summary>
    public interface ICommonImage
    {
    }
}
