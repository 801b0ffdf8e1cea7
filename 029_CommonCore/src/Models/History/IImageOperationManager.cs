using System;
using System.Threading.Tasks;

namespace Common.Core.Models.History
{
    /// <summary>
    /// The image's undo history: a step is recorded with what redoes and what undoes it, and the
    /// history can be cleared.
    /// </summary>
    public interface IImageOperationManager
    {
        void RecordAction(Func<Task> redoAction, Func<Task> undoAction, string actionName = null);

        void RecordActionWithoutExecute(Func<Task> redoAction, Func<Task> undoAction, string actionName = null);

        void Clear();

        bool CanUndo { get; }

        bool CanRedo { get; }

        /// <summary>
        /// Undoes the last step; false when there is none.
        /// </summary>
        Task<bool> UndoAsync();

        /// <summary>
        /// Redoes the last undone step; false when there is none.
        /// </summary>
        Task<bool> RedoAsync();

        /// <summary>
        /// Raised with the step's name when an undo or redo changes the image.
        /// </summary>
        event Action<string> ImageHistoryStepChanged;

        /// <summary>
        /// Steps recorded until FinishTransaction become one step.
        /// </summary>
        void StartTransaction();

        void FinishTransaction();
    }
}
