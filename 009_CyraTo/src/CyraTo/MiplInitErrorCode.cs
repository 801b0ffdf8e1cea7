namespace CyraTo
{
    /// <summary>
    /// The result of starting the engine.
    /// </summary>
    public enum MiplInitErrorCode
    {
        Success,
        CacheDirectoryError
    }
}
