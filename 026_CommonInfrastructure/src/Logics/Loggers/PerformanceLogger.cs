/*
 * Times named operations with stopwatches kept in one static table keyed by name, so every
 * instance sees the same timings. A start stores a stopwatch; an end or cancel removes it and
 * writes the elapsed milliseconds to Log, but only while LogSettings.IsProfilePerformance is set.
 * The render pair and WithMessage build on the same start and end.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces.Loggers;

namespace Common.Infrastructure.Logics.Loggers
{
    /// <summary>
    /// Logs how long operations take; it writes only while performance profiling is on.
    /// </summary>
    public class PerformanceLogger : IPerformanceLogger
    {
        private static readonly ConcurrentDictionary<string, Stopwatch> _started = new();

        public void WriteLogStart(string operation, bool isMainThread)
        {
            // A null name is keyed as the empty string; starting a name again replaces its
            // stopwatch.
            _started[operation ?? string.Empty] = Stopwatch.StartNew();
            if (LogSettings.IsProfilePerformance)
            {
                Log.Info($"[Performance] {operation} started{(isMainThread ? " on the main thread" : string.Empty)}");
            }
        }

        /// <summary>
        /// Logs how long the operation took since its start was logged.
        /// </summary>
        public void WriteLogEnd(string operation)
        {
            // An end with no pending start logs nothing; the entry is removed even with profiling
            // off.
            if (_started.TryRemove(operation ?? string.Empty, out Stopwatch stopwatch) && LogSettings.IsProfilePerformance)
            {
                Log.Info($"[Performance] {operation} took {stopwatch.ElapsedMilliseconds} ms");
            }
        }

        public void WriteLogCancel(string operation)
        {
            if (_started.TryRemove(operation ?? string.Empty, out Stopwatch stopwatch) && LogSettings.IsProfilePerformance)
            {
                Log.Info($"[Performance] {operation} cancelled after {stopwatch.ElapsedMilliseconds} ms");
            }
        }

        private const string RenderLow = "Render low resolution";
        private const string RenderHigh = "Render full resolution";

        public void WriteRenderHighLogStart(string operation)
        {
            // Operation "Crop" yields keys "Render low resolution" and "Render full resolution:
            // Crop"; the low key carries no operation, so overlapping renders share it.
            WriteLogStart(RenderLow, false);
            WriteLogStart(RenderHigh + ": " + operation, false);
            // Static, so WriteRenderHighLogEnd rebuilds the key of the latest start.
            _renderOperation = operation;
        }

        public void WriteRenderLowLogEnd() => WriteLogEnd(RenderLow);

        public void WriteRenderHighLogEnd() => WriteLogEnd(RenderHigh + ": " + _renderOperation);

        public System.IDisposable WithMessage(string operation)
        {
            WriteLogStart(operation, false);
            return new LogEnd(() => WriteLogEnd(operation));
        }

        private static string _renderOperation;

        private sealed class LogEnd : System.IDisposable
        {
            private System.Action _end;

            public LogEnd(System.Action end) => _end = end;

            public void Dispose()
            {
                _end?.Invoke();
                // Clearing makes a second Dispose end nothing.
                _end = null;
            }
        }

        public void WriteEffectLog(string filterName, string paramName)
        {
            if (LogSettings.IsProfilePerformance)
            {
                Log.Info($"[Performance] {filterName}: {paramName} changed");
            }
        }

        public async Task LogExecutionTimeAsync(Task task, string operation)
        {
            // Times from this call, not from the task's creation; the finally logs even when the
            // task fails, and the failure still reaches the caller.
            Stopwatch stopwatch = Stopwatch.StartNew();
            try
            {
                await task.ConfigureAwait(false);
            }
            finally
            {
                if (LogSettings.IsProfilePerformance)
                {
                    Log.Info($"[Performance] {operation} took {stopwatch.ElapsedMilliseconds} ms");
                }
            }
        }
    }
}
