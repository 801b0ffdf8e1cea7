using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Interfaces.Common;

namespace Common.Web.Scheduling
{
    /// <summary>
    /// Runs a request again and again, each time waiting the interval that the request answered.
    /// A run limit of -1 means no limit.
    /// </summary>
    public class RequestScheduler
    {
        private static readonly TimeSpan MinimumInterval = TimeSpan.FromSeconds(1);
        private readonly ISchedulingRequest _request;
        private readonly int _maxRuns;
        private CancellationTokenSource _cancellation;

        public RequestScheduler(ISchedulingRequest request, int maxRuns)
        {
            _request = request;
            _maxRuns = maxRuns;
        }

        /// <summary>
        /// Stops the runs under way and starts them anew with a first run now.
        /// </summary>
        public void Restart()
        {
            var cancellation = new CancellationTokenSource();
            Interlocked.Exchange(ref _cancellation, cancellation)?.Cancel();
            _ = RunAsync(cancellation.Token);
        }

        public void Stop()
        {
            Interlocked.Exchange(ref _cancellation, null)?.Cancel();
        }

        private async Task RunAsync(CancellationToken token)
        {
            try
            {
                for (int run = 0; (_maxRuns < 0 || run < _maxRuns) && !token.IsCancellationRequested; run++)
                {
                    TimeSpan interval = (await _request.GetNextIntervalAsync().ConfigureAwait(false)).ToTimeSpan();
                    await Task.Delay(interval > MinimumInterval ? interval : MinimumInterval, token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
            {
                Log.Warning(exception);
            }
        }
    }
}
