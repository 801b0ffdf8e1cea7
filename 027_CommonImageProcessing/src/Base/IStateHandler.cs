namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// One of the image engine's handlers that the start registers; nothing asks it anything.
    /// </summary>
    public interface IStateHandler
    {
    }
}
