namespace Common.Infrastructure.Interfaces.History
{
    /// <summary>
    /// Names a history step as the history list shows it.
    /// </summary>
    public interface IHistoryNameBuilder
    {
    }
}
