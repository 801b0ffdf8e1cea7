namespace Common.Infrastructure.Images
{
    /// <summary>
    /// Makes images from encoded image data (PNG, JPEG and the like).
    /// </summary>
    public interface IImageFactory
    {
        /// <summary>
        /// The image, decoded the first time it is shown; it gives no control when the data is
        /// missing or not an image.
        /// </summary>
        LazyImageControl CreateLazyImage(byte[] data);
    }
}
