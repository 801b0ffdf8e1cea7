namespace Common.Core
{
    /// <summary>
    /// The erase tool's local history moved by a step; tells whether the restored step holds a
    /// painted mask.
    /// </summary>
    public class EraseHistoryStepEventArgs : LocalHistoryStepEventArgs
    {
        public EraseHistoryStepEventArgs(bool hasMask)
        {
            HasMask = hasMask;
        }

        public bool HasMask { get; }
    }
}
