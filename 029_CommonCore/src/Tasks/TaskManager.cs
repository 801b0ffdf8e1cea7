using System;
using System.Linq;
using System.Threading;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Tasks
{
    /// <summary>
    /// Runs the work of registered task providers on worker threads of their own: each
    /// registration starts the given number of background threads at the given thread priority,
    /// named after the kind of work, which take the provider's tasks in priority order. A task that
    /// fails or is cancelled by its own token is logged or passed over and its worker goes on with
    /// the next one. Disposing stops the workers once their current task is done.
    /// </summary>
    public class TaskManager : ITaskManager, IDisposable
    {
        private readonly CancellationTokenSource _stop = new();
        private int _workerCount;

        public void RegisterTaskProvider(PriorityQueuedTaskProvider taskProvider, int threadCount, ThreadPriority threadPriority, PriorityEnum priority)
        {
            if (taskProvider == null)
            {
                throw new ArgumentNullException(nameof(taskProvider));
            }

            if (threadCount < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(threadCount), threadCount, "A task provider needs at least one thread.");
            }

            if (_stop.IsCancellationRequested)
            {
                throw new ObjectDisposedException(nameof(TaskManager));
            }

            CancellationToken stop = _stop.Token;
            for (int i = 0; i < threadCount; i++)
            {
                var worker = new Thread(() => Work(taskProvider, stop))
                {
                    IsBackground = true,
                    Priority = threadPriority,
                    Name = $"{priority} tasks #{Interlocked.Increment(ref _workerCount)}",
                };
                worker.Start();
            }
        }

        public void Dispose()
        {
            _stop.Cancel();
        }

        private static void Work(PriorityQueuedTaskProvider taskProvider, CancellationToken stop)
        {
            while (true)
            {
                Action task = taskProvider.TakeTask(stop);
                if (task == null)
                {
                    return;
                }

                try
                {
                    task();
                }
                catch (OperationCanceledException)
                {
                    // The task's own token was cancelled: its caller no longer wants the result.
                }
                catch (AggregateException ex) when (ex.Flatten().InnerExceptions.All(x => x is OperationCanceledException))
                {
                }
                catch (Exception ex)
                {
                    Log.Error($"A task on {Thread.CurrentThread.Name} failed.", ex);
                }
            }
        }
    }
}
