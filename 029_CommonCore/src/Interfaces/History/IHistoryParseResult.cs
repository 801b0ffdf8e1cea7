namespace Common.Core.Interfaces.History
{
    /// <summary>
    /// Declares no members, so any class can implement it.
    /// </summary>
    public interface IHistoryParseResult
    {
    }
}
