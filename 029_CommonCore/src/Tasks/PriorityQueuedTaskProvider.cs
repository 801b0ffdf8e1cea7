using System;
using System.Collections.Generic;
using System.Threading;
using Common.Core.Tasks.OperationItems;

namespace Common.Core.Tasks
{
    /// <summary>
    /// A queue of actions with one level per sub-priority; the task manager's workers take the
    /// first pending action of the lowest level that has one, first in, first out within a level.
    /// The node AddTask returns stands for the task: while it is pending it can be moved to another
    /// level or cancelled; once a worker has taken it (IsDataUsed) both are refused.
    /// </summary>
    public class PriorityQueuedTaskProvider
    {
        private readonly object _lock = new();
        private readonly LinkedList<PriorityQueueItem<Action>>[] _levels;

        public PriorityQueuedTaskProvider(int subPriorityCount)
        {
            if (subPriorityCount < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(subPriorityCount), subPriorityCount, "A provider needs at least one level.");
            }

            _levels = new LinkedList<PriorityQueueItem<Action>>[subPriorityCount];
            for (int i = 0; i < subPriorityCount; i++)
            {
                _levels[i] = new LinkedList<PriorityQueueItem<Action>>();
            }
        }

        /// <summary>
        /// Queues the action at the end of its level and wakes a waiting worker.
        /// </summary>
        public LinkedListNode<PriorityQueueItem<Action>> AddTask(Action task, SubPriorityEnum priority)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            lock (_lock)
            {
                var node = GetLevel(priority).AddLast(new PriorityQueueItem<Action>(task));
                Monitor.Pulse(_lock);
                return node;
            }
        }

        /// <summary>
        /// Moves a pending task of this provider to the end of the given level (a task already at
        /// that level keeps its place). False when the node is not pending here: taken by a worker,
        /// cancelled, or queued by another provider.
        /// </summary>
        public bool SetTaskPriority(LinkedListNode<PriorityQueueItem<Action>> task, SubPriorityEnum priority)
        {
            lock (_lock)
            {
                var level = GetLevel(priority);
                if (!IsPendingHere(task))
                {
                    return false;
                }

                if (task.List != level)
                {
                    task.List.Remove(task);
                    level.AddLast(task);
                }

                return true;
            }
        }

        /// <summary>
        /// Drops a pending task of this provider so that it never runs; a node that is not pending
        /// here (taken, already cancelled, another provider's, or null) is left as it is.
        /// </summary>
        public void CancelTask(LinkedListNode<PriorityQueueItem<Action>> task)
        {
            lock (_lock)
            {
                if (IsPendingHere(task))
                {
                    task.List.Remove(task);
                }
            }
        }

        /// <summary>
        /// Waits for the next pending task, marks it used and hands out its action; null once the
        /// token is cancelled.
        /// </summary>
        internal Action TakeTask(CancellationToken token)
        {
            using var registration = token.Register(() =>
            {
                lock (_lock)
                {
                    Monitor.PulseAll(_lock);
                }
            });

            lock (_lock)
            {
                while (!token.IsCancellationRequested)
                {
                    foreach (var level in _levels)
                    {
                        var first = level.First;
                        if (first != null)
                        {
                            level.RemoveFirst();
                            first.Value.IsDataUsed = true;
                            return first.Value.Data;
                        }
                    }

                    Monitor.Wait(_lock);
                }

                return null;
            }
        }

        private LinkedList<PriorityQueueItem<Action>> GetLevel(SubPriorityEnum priority)
        {
            int index = (int)priority;
            if (index < 0 || index >= _levels.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(priority), priority, $"The provider has {_levels.Length} levels.");
            }

            return _levels[index];
        }

        private bool IsPendingHere(LinkedListNode<PriorityQueueItem<Action>> task)
        {
            return task?.List != null && Array.IndexOf(_levels, task.List) >= 0;
        }
    }
}
