namespace Common.ImageProcessing
{
    /// <summary>
    /// Reads EXIF data through the image engine.
    /// </summary>
    public interface IMiplExifReader
    {
    }
}
