namespace Common.Core.Interfaces
{
    /// <summary>
    /// Reads images through the image engine.
    /// </summary>
    public interface IImageReaderWrapper
    {
        void CancelAllLoads();
    }
}
