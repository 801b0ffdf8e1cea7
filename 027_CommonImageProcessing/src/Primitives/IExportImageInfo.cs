namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// What the engine rendered for an export: the image to write.
    /// </summary>
    public interface IExportImageInfo
    {
        ICommonImageInfo GetExportedImage();
    }
}
