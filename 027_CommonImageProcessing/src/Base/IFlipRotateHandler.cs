namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// One of the image engine's handlers that the start registers: it carries out the shared
    /// rotate and flip commands, so it is created at the start and asked nothing.
    /// </summary>
    public interface IFlipRotateHandler
    {
    }
}
