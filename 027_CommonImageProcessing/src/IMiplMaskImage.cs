namespace Common.ImageProcessing
{
    /// <summary>
    /// A mask held by the image engine.
    /// </summary>
    public interface IMiplMaskImage
    {
    }
}
