namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// Image pixel data held by the image engine.
    /// </summary>
    public interface IMiplImageData
    {
    }
}
