namespace Common.Infrastructure.Images
{
    /// <summary>
    /// An image as a control that a view shows as it is.
    /// </summary>
    public interface IImageControl
    {
    }
}
