namespace Common.Infrastructure.Images
{
    /// <summary>
    /// An image as a control that a view shows as it is.
    /// </summary>
    public interface IImageControl
    {
        /// <summary>
        /// Writes the image as a JPEG file; false when it cannot be written.
        /// </summary>
        System.Threading.Tasks.Task<bool> SaveToJpgAsync(string filePath);
    }
}
