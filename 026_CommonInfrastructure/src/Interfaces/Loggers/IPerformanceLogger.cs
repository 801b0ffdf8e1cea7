using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Loggers
{
    public interface IPerformanceLogger
    {
        void WriteLogStart(string operation, bool writePerfString);

        Task LogExecutionTimeAsync(Task task, string operation);
        void WriteLogEnd(string operation);

        /// <summary>
        /// Ends the timing of an operation that was cancelled.
        /// </summary>
        void WriteLogCancel(string operation);
        void WriteEffectLog(string filterName, string paramName);

        /// <summary>
        /// Starts timing a render of the image for the operation, until its low-resolution and
        /// full-resolution images arrive.
        /// </summary>
        void WriteRenderHighLogStart(string operation);

        void WriteRenderLowLogEnd();

        void WriteRenderHighLogEnd();

        /// <summary>
        /// Times what runs until the result is disposed.
        /// </summary>
        System.IDisposable WithMessage(string operation);
    }
}
