namespace Common.Core.Tasks
{
    /// <summary>
    /// The levels of a PriorityQueuedTaskProvider, in the order they are served: every pending
    /// task of a level runs before any of the next one.
    /// </summary>
    public enum SubPriorityEnum
    {
        DefaultImagePreview,
        ImagePreview,
        ImagePreviewOnFoldersImporting,
    }
}
