namespace Common.Infrastructure.Common.CrashLogging
{
    /// <summary>
    /// Registered by the core injection model; nothing in the program asks it anything yet.
    /// </summary>
    public interface ISentryLoggerValidator
    {
    }
}
