using System;
using System.Threading;

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// Progress that blocks the window until it ends: its message, whether it shows no
    /// percentage, and the source that cancels the work.
    /// </summary>
    public class BlockingProgressInfo : ProgressInfo
    {
        /// <summary>
        /// Progress with a message only: no percentage and no cancel.
        /// </summary>
        public BlockingProgressInfo(string message)
            : this(message, true, null)
        {
        }

        public BlockingProgressInfo(string message, bool isIndeterminate, CancellationTokenSource cancellationTokenSource)
        {
            Message = message;
            IsIndeterminate = isIndeterminate;
            CancellationTokenSource = cancellationTokenSource;
        }

        public string Message { get; }

        public bool IsIndeterminate { get; }

        public CancellationTokenSource CancellationTokenSource { get; }

        /// <summary>
        /// How many items the work has; 0 while it has not said.
        /// </summary>
        public int TotalItems { get; private set; }

        /// <summary>
        /// How many of the items are done.
        /// </summary>
        public int ProcessedItems { get; private set; }

        /// <summary>
        /// Raised when the count of items or of those done changes.
        /// </summary>
        public event Action ProgressChanged;

        public void SetTotalItems(int totalItems)
        {
            TotalItems = totalItems;
            ProgressChanged?.Invoke();
        }

        public void SetProcessedItems(int processedItems)
        {
            ProcessedItems = processedItems;
            ProgressChanged?.Invoke();
        }
    }
}
