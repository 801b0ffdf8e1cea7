using Common.Infrastructure.Mediators;

namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Shared undo and redo of the catalog's editing history.
    /// </summary>
    public class DAMHistoryCommandManager
    {
        public MediatorCommand Undo { get; } = new MediatorCommand();

        public MediatorCommand Redo { get; } = new MediatorCommand();
    }
}
