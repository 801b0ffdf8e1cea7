namespace Common.Core
{
    /// <summary>
    /// A tool's local history moved by one step; tools that keep more per step derive from it.
    /// </summary>
    public class LocalHistoryStepEventArgs
    {
    }
}
