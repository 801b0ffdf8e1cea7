using System.Threading;

namespace Common.Infrastructure.DataModels.Export.Models
{
    /// <summary>
    /// Counts the images of an export done so far into its blocking progress; any thread may
    /// report.
    /// </summary>
    public class ExportProgressReporter
    {
        private readonly BlockingProgressInfo _progressInfo;
        private int _doneCount;

        public ExportProgressReporter(BlockingProgressInfo progressInfo)
        {
            _progressInfo = progressInfo;
        }

        public void SetTotalCount(int totalCount)
        {
            Interlocked.Exchange(ref _doneCount, 0);
            _progressInfo.SetTotalItems(totalCount);
        }

        /// <summary>
        /// Adds the number of images done.
        /// </summary>
        public void ReportProgress(int doneCount)
        {
            _progressInfo.SetProcessedItems(Interlocked.Add(ref _doneCount, doneCount));
        }
    }
}
