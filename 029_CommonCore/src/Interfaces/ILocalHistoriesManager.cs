using System;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// The undo history of a tool session (a local history): while one is open, changes are
    /// recorded there instead of in the image's history.
    /// </summary>
    public interface ILocalHistoriesManager
    {
        bool IsLocalHistoryStarted { get; }

        void AddSetParam(double value, double oldValue, Action<double> setValue);

        void AddSetOptionalParam(object value, object oldValue, Action<object> setValue);

        void RecordAction(Action redoAction, Action undoAction);
    }
}
