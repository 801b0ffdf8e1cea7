namespace Common.Infrastructure.Common.CrashLogging
{
    /// <summary>
    /// Registered by the core injection model; nothing in the program asks it anything.
    /// </summary>
    public interface ISentryLoggerValidator
    {
    }
}
