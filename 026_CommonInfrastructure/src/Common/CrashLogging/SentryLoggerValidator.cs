/*
 * Empty implementation of ISentryLoggerValidator, with no members or behaviour.
 */
namespace Common.Infrastructure.Common.CrashLogging
{
    public class SentryLoggerValidator : ISentryLoggerValidator
    {
    }
}
