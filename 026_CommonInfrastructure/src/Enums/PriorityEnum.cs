namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// The kind of work a task provider registered with the task manager serves.
    /// </summary>
    public enum PriorityEnum
    {
        ImagePreview,
    }
}
