/*
 * Registers a priority-queued task provider with its thread count, thread priority and priority
 * level.
 */
using System.Threading;
using Common.Core.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces
{
    public interface ITaskManager
    {
        void RegisterTaskProvider(PriorityQueuedTaskProvider taskProvider, int threadCount, ThreadPriority threadPriority, PriorityEnum priority);
    }
}
