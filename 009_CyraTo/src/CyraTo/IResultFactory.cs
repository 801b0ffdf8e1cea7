namespace CyraTo
{
    /// <summary>
    /// Makes the managed results of the engine's readers and images.
    /// </summary>
    public interface IResultFactory
    {
    }
}
