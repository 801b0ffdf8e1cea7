/*
 * Makes a PerformanceLogger; every one shares the same static stopwatch table.
 */
using Common.Infrastructure.Interfaces.Loggers;

namespace Common.Infrastructure.Logics.Loggers
{
    public static class LoggersFactory
    {
        public static IPerformanceLogger CreatePerformanceLogger() => new PerformanceLogger();
    }
}
