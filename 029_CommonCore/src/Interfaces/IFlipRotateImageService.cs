namespace Common.Core.Interfaces
{
    /// <summary>
    /// Declares no members; IImageDocument holds one through a settable property.
    /// </summary>
    public interface IFlipRotateImageService
    {
    }
}
