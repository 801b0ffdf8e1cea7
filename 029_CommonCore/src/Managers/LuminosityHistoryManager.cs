using System;
using System.Collections.Generic;

namespace Common.Core.Managers
{
    /// <summary>
    /// The local undo history of the luminosity mask tool. It is open from the tool's first
    /// stroke until the tool is left; each step pairs a redo with its undo. Leaving drops the
    /// steps: the finished mask then goes into the image's history as one step.
    /// </summary>
    public class LuminosityHistoryManager
    {
        private readonly Stack<(Action Redo, Action Undo)> _undoSteps = new();
        private readonly Stack<(Action Redo, Action Undo)> _redoSteps = new();
        private bool _isLocalHistoryStarted;

        /// <summary>
        /// Opens the local history; while it is open a second call keeps its steps.
        /// </summary>
        public void StartLocalHistory()
        {
            _isLocalHistoryStarted = true;
        }

        /// <summary>
        /// Closes the local history and drops its steps.
        /// </summary>
        public void FinishLocalHistory()
        {
            _isLocalHistoryStarted = false;
            _undoSteps.Clear();
            _redoSteps.Clear();
        }

        /// <summary>
        /// Runs the redo, then records the step.
        /// </summary>
        public void RecordAction(Action redo, Action undo)
        {
            Verify(redo, undo);
            redo();
            Record(redo, undo);
        }

        /// <summary>
        /// Records a step whose change is already made.
        /// </summary>
        public void RecordActionWithoutExecute(Action redo, Action undo)
        {
            Verify(redo, undo);
            Record(redo, undo);
        }

        /// <summary>
        /// Undoes the last step; returns false when there is none.
        /// </summary>
        public bool Undo()
        {
            if (_undoSteps.Count == 0)
            {
                return false;
            }

            var step = _undoSteps.Pop();
            _redoSteps.Push(step);
            step.Undo();
            return true;
        }

        /// <summary>
        /// Redoes the last undone step; returns false when there is none.
        /// </summary>
        public bool Redo()
        {
            if (_redoSteps.Count == 0)
            {
                return false;
            }

            var step = _redoSteps.Pop();
            _undoSteps.Push(step);
            step.Redo();
            return true;
        }

        private static void Verify(Action redo, Action undo)
        {
            if (redo == null)
            {
                throw new ArgumentNullException(nameof(redo));
            }

            if (undo == null)
            {
                throw new ArgumentNullException(nameof(undo));
            }
        }

        /// <summary>
        /// A new step drops the steps that could be redone; outside an open local history
        /// nothing is recorded.
        /// </summary>
        private void Record(Action redo, Action undo)
        {
            if (!_isLocalHistoryStarted)
            {
                return;
            }

            _undoSteps.Push((redo, undo));
            _redoSteps.Clear();
        }
    }
}
