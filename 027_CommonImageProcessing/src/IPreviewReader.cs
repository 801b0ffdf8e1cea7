namespace Common.ImageProcessing
{
    /// <summary>
    /// Reads image previews through the image engine.
    /// </summary>
    public interface IPreviewReader
    {
    }
}
