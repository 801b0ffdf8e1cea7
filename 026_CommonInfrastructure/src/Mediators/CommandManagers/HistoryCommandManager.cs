namespace Common.Infrastructure.Mediators.CommandManagers
{
    /// <summary>
    /// Shared undo and redo of the editing history.
    /// </summary>
    public class HistoryCommandManager
    {
        public MediatorCommand Undo { get; } = new MediatorCommand();

        public MediatorCommand Redo { get; } = new MediatorCommand();
    }
}
