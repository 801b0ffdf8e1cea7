using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.Common.Extensions;

namespace Common.Core.Models.History
{
    /// <summary>
    /// The image's undo history. A new step drops the steps that could be redone; the steps
    /// recorded inside a transaction become one step, undone in the reverse order.
    /// </summary>
    public class ImageOperationManager : IImageOperationManager
    {
        private readonly Stack<HistoryStep> _undoSteps = new();
        private readonly Stack<HistoryStep> _redoSteps = new();
        private List<HistoryStep> _transaction;

        public event Action<string> ImageHistoryStepChanged;

        public bool CanUndo => _undoSteps.Count > 0;

        public bool CanRedo => _redoSteps.Count > 0;

        /// <summary>
        /// Runs the redo (without waiting for it; a failure is logged), then records the step.
        /// </summary>
        public void RecordAction(Func<Task> redoAction, Func<Task> undoAction, string actionName = null)
        {
            redoAction().DontAwaitLogError();
            RecordActionWithoutExecute(redoAction, undoAction, actionName);
        }

        public void RecordActionWithoutExecute(Func<Task> redoAction, Func<Task> undoAction, string actionName = null)
        {
            var step = new HistoryStep(redoAction ?? throw new ArgumentNullException(nameof(redoAction)),
                undoAction ?? throw new ArgumentNullException(nameof(undoAction)), actionName);
            if (_transaction != null)
            {
                _transaction.Add(step);
                return;
            }

            _undoSteps.Push(step);
            _redoSteps.Clear();
        }

        public void Clear()
        {
            _undoSteps.Clear();
            _redoSteps.Clear();
            _transaction = null;
        }

        /// <summary>
        /// A transaction already open stays open: its steps are kept.
        /// </summary>
        public void StartTransaction()
        {
            _transaction ??= new List<HistoryStep>();
        }

        /// <summary>
        /// Records the transaction's steps as one step, named as its last named step; an empty
        /// transaction records nothing.
        /// </summary>
        public void FinishTransaction()
        {
            var steps = _transaction;
            _transaction = null;
            if (steps == null || steps.Count == 0)
            {
                return;
            }

            RecordActionWithoutExecute(
                async () =>
                {
                    foreach (var step in steps)
                    {
                        await step.Redo();
                    }
                },
                async () =>
                {
                    foreach (var step in Enumerable.Reverse(steps))
                    {
                        await step.Undo();
                    }
                },
                steps.LastOrDefault(step => step.Name != null)?.Name);
        }

        /// <summary>
        /// Undoes the last step and tells its name; false when there is none.
        /// </summary>
        public async Task<bool> UndoAsync()
        {
            if (_undoSteps.Count == 0)
            {
                return false;
            }

            var step = _undoSteps.Pop();
            _redoSteps.Push(step);
            await step.Undo();
            ImageHistoryStepChanged?.Invoke(step.Name);
            return true;
        }

        /// <summary>
        /// Redoes the last undone step and tells its name; false when there is none.
        /// </summary>
        public async Task<bool> RedoAsync()
        {
            if (_redoSteps.Count == 0)
            {
                return false;
            }

            var step = _redoSteps.Pop();
            _undoSteps.Push(step);
            await step.Redo();
            ImageHistoryStepChanged?.Invoke(step.Name);
            return true;
        }

        private sealed record HistoryStep(Func<Task> Redo, Func<Task> Undo, string Name);
    }
}
