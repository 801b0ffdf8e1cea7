using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    /// Reports when work on the adjustments of the selected images starts and ends.
    /// </summary>
    public interface IAdjustmentStatesReporter
    {
        event Action<AdjustmentActionEnum> ProcessingStarted;

        event Action<AdjustmentActionEnum> ProcessingFinished;
    }
}
