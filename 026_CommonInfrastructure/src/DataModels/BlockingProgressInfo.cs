using System.Threading;

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// Progress that blocks the window until it ends: its message, whether it shows no
    /// percentage, and the source that cancels the work.
    /// </summary>
    public class BlockingProgressInfo : ProgressInfo
    {
        public BlockingProgressInfo(string message, bool isIndeterminate, CancellationTokenSource cancellationTokenSource)
        {
            Message = message;
            IsIndeterminate = isIndeterminate;
            CancellationTokenSource = cancellationTokenSource;
        }

        public string Message { get; }

        public bool IsIndeterminate { get; }

        public CancellationTokenSource CancellationTokenSource { get; }
    }
}
