using System;
using System.Collections.Generic;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Processing runs while any kind of it has started and not finished; each change of that is
    /// told with the name of what changed.
    /// </summary>
    public class ProcessingStatusReporter : IProcessingStatusReporter
    {
        /// <summary>
        /// Guards _running; the set is read and changed only under this lock so concurrent
        /// notifications see a consistent count.
        /// </summary>
        private readonly object _sync = new();
        private readonly HashSet<ProcessingType> _running = new();

        public event Action<bool, string> StatusChanged;

        public int NextStatusDelayMS => 300;

        public void NotifyStatusChanged(ProcessingType processingType, ProcessingStatusEnum status, string name = null)
        {
            bool wasRunning;
            bool isRunning;
            lock (_sync)
            {
                wasRunning = _running.Count > 0;
                if (status is ProcessingStatusEnum.Start or ProcessingStatusEnum.Processing)
                {
                    _running.Add(processingType);
                }
                else
                {
                    // Removing a kind that is not in the set does nothing, so a repeated finish
                    // changes no state and raises nothing.
                    _running.Remove(processingType);
                }

                isRunning = _running.Count > 0;
            }

            // The event fires only when the set goes from empty to non-empty or back. A second
            // kind starting while another runs raises nothing. The name sent is the one passed
            // with the call that caused the change.
            if (wasRunning != isRunning)
            {
                StatusChanged?.Invoke(isRunning, name);
            }
        }

        public void Reset()
        {
            bool wasRunning;
            lock (_sync)
            {
                wasRunning = _running.Count > 0;
                _running.Clear();
            }

            if (wasRunning)
            {
                StatusChanged?.Invoke(false, null);
            }
        }
    }
}
