namespace CyraTo
{
    /// <summary>
    /// An image held by the image engine.
    /// </summary>
    public interface IMiplImage
    {
        int GetLoadState();
    }
}
