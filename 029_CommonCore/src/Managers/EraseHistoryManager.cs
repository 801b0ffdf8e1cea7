using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Core.Models.History;
using Common.Infrastructure.ImageProcessing;

namespace Common.Core.Managers
{
    /// <summary>
    /// The erase tool's local history: each step is the layer's stored pixels and marks and
    /// whether a painted mask goes with it (a stroke painted by hand leaves a mask, an erase
    /// consumes it). Undo and redo restore a state. When the tool is left, the session goes into
    /// the image's history as one step from the state kept on entry to the last one, or is undone
    /// back to the entry state when its changes are discarded.
    /// </summary>
    public class EraseHistoryManager
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly IImageOperationManager _imageOperationManager;
        private readonly List<(string EditId, string StateId, bool HasMask)> _steps = new();
        private int _currentIndex = -1;
        private (string EditId, string StateId)? _initialState;
        private Action<string> _updateEdit;

        public EraseHistoryManager(IImageComposerStorage composerStorage, IImageOperationManager imageOperationManager)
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

        public bool CanUndo => _currentIndex > 0;

        public bool CanRedo => _currentIndex < _steps.Count - 1;

        /// <summary>
        /// Keeps the edit's state on entering the tool: the state the session is undone to.
        /// </summary>
        public void StoreInitialEditState(string editId)
        {
            var stateId = StoreState(editId);
            _initialState = stateId == null ? null : (editId, stateId);
        }

        /// <summary>
        /// Opens the local history; its first step is the state kept on entry. The action is
        /// called with the edit's id when an image history step of the session changes it.
        /// </summary>
        public void StartLocalHistory(string editId, Action<string> action = null)
        {
            _steps.Clear();
            _currentIndex = -1;
            _updateEdit = action;
            IsLocalHistoryStarted = true;
            if (_initialState is { } initial && initial.EditId == editId)
            {
                AddStep(initial.EditId, initial.StateId, false);
            }
        }

        /// <summary>
        /// A stroke painted by hand: the state now, with whether a mask is left.
        /// </summary>
        public void AddMaskOperationToUndoRedo(bool hasMask) => AddCurrentState(hasMask);

        /// <summary>
        /// Keeps the state just before an erase runs, with its painted mask when the mask is to be
        /// restored by an undo; a state kept already is not kept twice.
        /// </summary>
        public void StoreEraseCurrentState(bool withMask)
        {
            if (_currentIndex < 0 || _steps[_currentIndex].HasMask != withMask)
            {
                AddCurrentState(withMask);
            }
        }

        /// <summary>
        /// An erase has run: the state now, its mask used up.
        /// </summary>
        public void AddEraseOperationToUndoRedo() => AddCurrentState(false);

        public Task<bool> UndoStepAsync() => MoveToAsync(_currentIndex - 1);

        public Task<bool> RedoStepAsync() => MoveToAsync(_currentIndex + 1);

        public void FinishLocalHistory(bool discardChanges)
        {
            if (!IsLocalHistoryStarted)
            {
                return;
            }

            var initial = _initialState;
            var last = _currentIndex >= 0 ? _steps[_currentIndex] : default;
            if (initial is { } first && last.StateId != null && last.StateId != first.StateId)
            {
                if (discardChanges)
                {
                    RestoreAsync(first.EditId, first.StateId).ContinueWith(_ => { }, TaskScheduler.Default);
                }
                else
                {
                    var updateEdit = _updateEdit;
                    _imageOperationManager.RecordActionWithoutExecute(
                        () => RestoreImageStepAsync(last.EditId, last.StateId, updateEdit),
                        () => RestoreImageStepAsync(first.EditId, first.StateId, updateEdit));
                }
            }

            IsLocalHistoryStarted = false;
            _steps.Clear();
            _currentIndex = -1;
            _initialState = null;
            _updateEdit = null;
        }

        private void AddCurrentState(bool hasMask)
        {
            if (!IsLocalHistoryStarted)
            {
                return;
            }

            var editId = _initialState?.EditId ?? (_currentIndex >= 0 ? _steps[_currentIndex].EditId : null);
            var stateId = StoreState(editId);
            if (stateId != null)
            {
                AddStep(editId, stateId, hasMask);
            }
        }

        private void AddStep(string editId, string stateId, bool hasMask)
        {
            _steps.RemoveRange(_currentIndex + 1, _steps.Count - _currentIndex - 1);
            _steps.Add((editId, stateId, hasMask));
            _currentIndex = _steps.Count - 1;
        }

        private async Task<bool> MoveToAsync(int index)
        {
            if (index < 0 || index >= _steps.Count)
            {
                return false;
            }

            _currentIndex = index;
            var step = _steps[index];
            await RestoreAsync(step.EditId, step.StateId);
            LocalHistoryStepChanged?.Invoke(new EraseHistoryStepEventArgs(step.HasMask));
            return true;
        }

        /// <summary>
        /// An image history step of the session: erase mode is closed around the restore, and the
        /// edit is told it changed.
        /// </summary>
        private async Task RestoreImageStepAsync(string editId, string stateId, Action<string> updateEdit)
        {
            ImageHistoryStepChanging?.Invoke();
            await RestoreAsync(editId, stateId);
            ImageHistoryStepChanged?.Invoke();
            updateEdit?.Invoke(editId);
        }

        private string StoreState(string editId)
        {
            var composer = _composerStorage.CurrentImageComposer;
            return composer?.CurrentLayer == null || string.IsNullOrEmpty(editId) ? null : composer.StoreErase();
        }

        private Task<bool> RestoreAsync(string editId, string stateId)
        {
            var composer = _composerStorage.CurrentImageComposer;
            composer?.RestoreErase(stateId);
            return Task.FromResult(composer != null);
        }
    }
}
