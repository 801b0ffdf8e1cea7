using System;
using Common.ImageProcessing.Primitives;

namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    /// Tells whether a long piece of image processing (an AI filter, an erase) is running, and
    /// which.
    /// </summary>
    public interface IProcessingStatusReporter
    {
        /// <summary>
        /// Raised with whether processing runs now and the name of what runs.
        /// </summary>
        event Action<bool, string> StatusChanged;

        /// <summary>
        /// How long to wait, in milliseconds, before a status that follows another is shown.
        /// </summary>
        int NextStatusDelayMS { get; }

        void NotifyStatusChanged(ProcessingType processingType, ProcessingStatusEnum status, string name = null);

        void Reset();
    }
}
