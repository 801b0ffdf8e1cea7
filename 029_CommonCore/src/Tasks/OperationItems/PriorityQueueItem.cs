namespace Common.Core.Tasks.OperationItems
{
    /// <summary>
    /// One queued piece of work of a PriorityQueuedTaskProvider. IsDataUsed turns true when a
    /// worker takes it; until then it can still be moved to another priority or cancelled.
    /// </summary>
    public class PriorityQueueItem<T>
    {
        private volatile bool _isDataUsed;

        public PriorityQueueItem(T data)
        {
            Data = data;
        }

        public T Data { get; }

        public bool IsDataUsed
        {
            get => _isDataUsed;
            internal set => _isDataUsed = value;
        }
    }
}
