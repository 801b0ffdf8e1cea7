using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Core.Models.History;
using Common.Infrastructure.ImageProcessing;

namespace Common.Core.Managers
{
    /// <summary>
    /// The clone and stamp tool's local history: the layer's stored states of the edit, the
    /// newest last, at most the size given when the history starts (the oldest go first). Undo
    /// and redo restore a stored state with its points. When the tool is left, the session goes
    /// into the image's history as one step from the first state kept to the last, or is undone
    /// back to the first state when its changes are discarded.
    /// </summary>
    public class CloneHistoryManager
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly IImageOperationManager _imageOperationManager;
        private readonly List<CloneHistoryInfo> _steps = new();
        private int _currentIndex = -1;
        private int _size = int.MaxValue;
        private Action<string> _updateEdit;
        private CloneHistoryInfo _firstStep;

        public CloneHistoryManager(IImageComposerStorage composerStorage, IImageOperationManager imageOperationManager)
        {
            _composerStorage = composerStorage;
            _imageOperationManager = imageOperationManager;
        }

        public event Action<LocalHistoryStepEventArgs> LocalHistoryStepChanged;

        /// <summary>
        /// Raised before and after an image history step of this tool changes the layer.
        /// </summary>
        public event Action ImageHistoryStepChanging;

        public event Action ImageHistoryStepChanged;

        public bool IsLocalHistoryStarted { get; private set; }

        public bool IsHistoryEmpty => _steps.Count == 0;

        public bool CanUndo => _currentIndex > 0;

        public bool CanRedo => _currentIndex < _steps.Count - 1;

        /// <summary>
        /// Opens the local history of the edit; updateEdit is called with the edit's id when an
        /// image history step of the session changes it.
        /// </summary>
        public void StartLocalHistory(string editId, int size, Action<string> updateEdit)
        {
            if (size < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(size));
            }

            Clear();
            _size = size;
            _updateEdit = updateEdit;
            IsLocalHistoryStarted = true;
        }

        /// <summary>
        /// Opens the local history, if it is not open, without a step: a point picked before
        /// the first stroke belongs to the session.
        /// </summary>
        public void BeginLocalHistoryWithoutSteps()
        {
            IsLocalHistoryStarted = true;
        }

        /// <summary>
        /// Keeps a state after the current one; the states that could be redone are dropped.
        /// </summary>
        public void AddOperationToUndoRedo(CloneHistoryInfo info)
        {
            if (!IsLocalHistoryStarted)
            {
                return;
            }

            _steps.RemoveRange(_currentIndex + 1, _steps.Count - _currentIndex - 1);
            _steps.Add(info ?? throw new ArgumentNullException(nameof(info)));
            _firstStep ??= info;
            if (_steps.Count > _size)
            {
                _steps.RemoveAt(0);
            }

            _currentIndex = _steps.Count - 1;
        }

        public Task<bool> UndoStepAsync() => MoveToAsync(_currentIndex - 1);

        public Task<bool> RedoStepAsync() => MoveToAsync(_currentIndex + 1);

        /// <summary>
        /// Closes the local history. The first state is kept even when the size has dropped it
        /// from the steps, so that the whole session can be undone.
        /// </summary>
        public void FinishLocalHistory(bool discardChanges)
        {
            if (!IsLocalHistoryStarted)
            {
                return;
            }

            var first = _firstStep;
            var last = _currentIndex >= 0 ? _steps[_currentIndex] : null;
            if (first != null && last != null && first != last)
            {
                if (discardChanges)
                {
                    RestoreAsync(first).ContinueWith(_ => { }, TaskScheduler.Default);
                }
                else
                {
                    var updateEdit = _updateEdit;
                    _imageOperationManager.RecordActionWithoutExecute(() => RestoreImageStepAsync(last, updateEdit), () => RestoreImageStepAsync(first, updateEdit));
                }
            }

            Clear();
        }

        private void Clear()
        {
            IsLocalHistoryStarted = false;
            _steps.Clear();
            _currentIndex = -1;
            _firstStep = null;
            _updateEdit = null;
        }

        private async Task<bool> MoveToAsync(int index)
        {
            if (index < 0 || index >= _steps.Count)
            {
                return false;
            }

            _currentIndex = index;
            var step = _steps[index];
            await RestoreAsync(step);
            LocalHistoryStepChanged?.Invoke(new CloneAndStampHistoryStepEventArgs(step.ClonePoint, step.StampPoint));
            return true;
        }

        /// <summary>
        /// An image history step of the session: the tool's layer mode is closed around the
        /// restore, and the edit is told it changed.
        /// </summary>
        private async Task RestoreImageStepAsync(CloneHistoryInfo step, Action<string> updateEdit)
        {
            ImageHistoryStepChanging?.Invoke();
            await RestoreAsync(step);
            ImageHistoryStepChanged?.Invoke();
            updateEdit?.Invoke(step.EditId);
        }

        private Task<bool> RestoreAsync(CloneHistoryInfo step)
        {
            var composer = _composerStorage.CurrentImageComposer;
            composer?.RestoreCloneAndStamp(step.LayerState);
            return Task.FromResult(composer != null);
        }
    }
}
