using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Models.History;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;

namespace Common.Core.Managers
{
    /// <summary>
    /// The local history of a brush tool, open while the tool is: parameter changes, brush strokes
    /// and the tool's own actions are kept here, each step with its undo. A stroke's step restores
    /// the current edit as it was kept before and after it. When the tool closes, its steps go into
    /// the image's history as one step under the tool's name, or are all undone when its changes
    /// are discarded. A step that took away a masking object tells, when undone or redone, which
    /// objects are masked then. A mask made in the masking panel, outside a local history, is one
    /// step of the image's history.
    /// </summary>
    public class LocalHistoriesManager : ILocalHistoriesManager, IBrushHistoryManager, ILocalOperationManager
    {
        private readonly IImageOperationManager _imageOperationManager;
        private readonly Stack<(Func<Task> Redo, Func<Task> Undo)> _undoSteps = new();
        private readonly Stack<(Func<Task> Redo, Func<Task> Undo)> _redoSteps = new();
        private readonly Dictionary<MaskingType, List<AIMaskingObject>> _maskingObjects = new();
        private LocalHistoryStepEventArgs _stepArgs;
        private IImageComposer _composer;
        private Action<string> _updateEdit;
        private string _historyName;
        private bool _discardChanges;
        private (string EditId, string StateId)? _lastEditState;
        private IImageComposer _maskingComposer;
        private string _maskingLayerId;
        private string _maskingStateId;

        public LocalHistoriesManager(IImageOperationManager imageOperationManager)
        {
            _imageOperationManager = imageOperationManager;
        }

        public event Action<LocalHistoryStepEventArgs> LocalHistoryStepChanged;

        public bool IsLocalHistoryStarted { get; private set; }

        public bool CanUndo => _undoSteps.Count > 0;

        public bool CanRedo => _redoSteps.Count > 0;

        public string InitialMaskId { get; private set; }

        /// <summary>
        /// Opens a new local history and keeps the current edit as the state before the first
        /// stroke.
        /// </summary>
        public void StartLocalHistory(IImageComposer composer, Action<string> updateEdit = null, string historyName = null)
        {
            _undoSteps.Clear();
            _redoSteps.Clear();
            _composer = composer;
            _updateEdit = updateEdit;
            _historyName = historyName;
            _discardChanges = false;
            _maskingObjects.Clear();
            InitialMaskId = composer?.StoreMask();
            IsLocalHistoryStarted = true;
            AddInitOperation();
        }

        public void FinishLocalHistory()
        {
            if (!IsLocalHistoryStarted)
            {
                return;
            }

            var newestFirst = _undoSteps.ToList();
            if (_discardChanges)
            {
                // Undone in the background, the last step first.
                UndoAllAsync(newestFirst).DontAwaitLogError();
            }
            else if (newestFirst.Count > 0)
            {
                _imageOperationManager.RecordActionWithoutExecute(
                    async () =>
                    {
                        foreach (var step in Enumerable.Reverse(newestFirst))
                        {
                            await step.Redo();
                        }
                    },
                    () => UndoAllAsync(newestFirst),
                    _historyName);
            }

            IsLocalHistoryStarted = false;
            _undoSteps.Clear();
            _redoSteps.Clear();
            _composer = null;
            _updateEdit = null;
            _lastEditState = null;
        }

        public void Clear()
        {
            _undoSteps.Clear();
            _redoSteps.Clear();
            _lastEditState = null;
        }

        public void SetDiscardChanges(bool discardChanges)
        {
            _discardChanges = discardChanges;
        }

        /// <summary>
        /// Keeps the current edit as the state that the next stroke is undone to.
        /// </summary>
        public void AddInitOperation()
        {
            _lastEditState = StoreCurrentEdit();
        }

        /// <summary>
        /// Records the stroke just made on the current edit: from the state kept last to now.
        /// Outside a local history, records the mask made in the masking panel instead.
        /// </summary>
        public void AddOperation(MaskingType maskingType)
        {
            if (!IsLocalHistoryStarted)
            {
                AddMaskingOperation(maskingType);
                return;
            }

            var before = _lastEditState;
            var after = StoreCurrentEdit();
            _lastEditState = after;
            if (before is { } beforeState && after is { } afterState && beforeState.EditId == afterState.EditId)
            {
                var layer = _composer.CurrentLayer;
                var updateEdit = _updateEdit;
                Record(() => RestoreAsync(layer, afterState, updateEdit), () => RestoreAsync(layer, beforeState, updateEdit));
            }
        }

        public void AddAction(Action redoAction, Action undoAction) => RecordAction(redoAction, undoAction);

        /// <summary>
        /// Keeps the current layer's mask (the engine keeps the mask drawn on, so the layer is
        /// drawn on) for a discard, and the layer's state, its mask with it, for the next mask step.
        /// </summary>
        public void StartMasking(IImageComposer composer)
        {
            var layer = composer?.CurrentLayer;
            _maskingComposer = composer;
            _maskingLayerId = layer?.Id;
            _maskingStateId = layer?.StoreAdjustmentLayerState();
            InitialMaskId = composer?.StoreMask();
        }

        /// <summary>
        /// The layer's state stays the start of its next mask step, which a mask tab may record as
        /// it is left.
        /// </summary>
        public void FinishMasking() => InitialMaskId = null;

        /// <summary>
        /// One step of the image's history from the masked layer's state kept last to its state
        /// now; before masking began nothing is recorded.
        /// </summary>
        private void AddMaskingOperation(MaskingType maskingType)
        {
            var composer = _maskingComposer;
            var layerId = _maskingLayerId;
            var before = _maskingStateId;
            var after = composer?.GetLayerById(layerId)?.StoreAdjustmentLayerState();
            if (before == null || after == null)
            {
                return;
            }

            _maskingStateId = after;
            _imageOperationManager.RecordActionWithoutExecute(
                ToTask(() => composer.GetLayerById(layerId)?.RestoreAdjustmentLayerState(after)),
                ToTask(() => composer.GetLayerById(layerId)?.RestoreAdjustmentLayerState(before)),
                maskingType.GetDescription());
        }

        /// <summary>
        /// Records the taking away of an object's mask, already done on the composer: undone, the
        /// object's mask is added back. The step's event tells the objects masked after it.
        /// </summary>
        public void AddRemoveMaskingObjectOperation(MaskingType maskingType, AIMaskingObject maskingObject)
        {
            if (!IsLocalHistoryStarted)
            {
                return;
            }

            var composer = _composer;
            var before = SetMaskingObject(maskingType, maskingObject, true);
            var after = SetMaskingObject(maskingType, maskingObject, false);
            Record(
                ToTask(() =>
                {
                    composer.TakeAwayObjectMask(maskingObject);
                    _stepArgs = after;
                }),
                ToTask(() =>
                {
                    composer.AddObjectMask(maskingObject);
                    _stepArgs = before;
                }));
        }

        /// <summary>
        /// Marks the object masked or not and returns the event arguments of the masked objects now.
        /// </summary>
        private MaskingLocalHistoryStepEventArgs SetMaskingObject(MaskingType maskingType, AIMaskingObject maskingObject, bool isMasked)
        {
            if (!_maskingObjects.TryGetValue(maskingType, out var objects))
            {
                _maskingObjects[maskingType] = objects = new List<AIMaskingObject>();
            }

            objects.Remove(maskingObject);
            if (isMasked)
            {
                objects.Add(maskingObject);
            }

            return new MaskingLocalHistoryStepEventArgs(_maskingObjects.ToDictionary(
                pair => pair.Key, pair => (IReadOnlyList<AIMaskingObject>)pair.Value.ToList()));
        }

        /// <summary>
        /// Records a change already made.
        /// </summary>
        public void RecordAction(Action redoAction, Action undoAction)
        {
            Record(ToTask(redoAction), ToTask(undoAction));
        }

        public void AddSetParam(double value, double oldValue, Action<double> setValue)
        {
            RecordAction(() => setValue(value), () => setValue(oldValue));
        }

        public void AddSetOptionalParam(object value, object oldValue, Action<object> setValue)
        {
            RecordAction(() => setValue(value), () => setValue(oldValue));
        }

        /// <summary>
        /// Undoes the local history's last step; false when there is none.
        /// </summary>
        public Task<bool> UndoStepAsync() => MoveStepAsync(_undoSteps, _redoSteps, step => step.Undo);

        /// <summary>
        /// Redoes the local history's last undone step; false when there is none.
        /// </summary>
        public Task<bool> RedoStepAsync() => MoveStepAsync(_redoSteps, _undoSteps, step => step.Redo);

        private async Task<bool> MoveStepAsync(Stack<(Func<Task> Redo, Func<Task> Undo)> from, Stack<(Func<Task> Redo, Func<Task> Undo)> to,
            Func<(Func<Task> Redo, Func<Task> Undo), Func<Task>> action)
        {
            if (from.Count == 0)
            {
                return false;
            }

            var step = from.Pop();
            to.Push(step);
            _stepArgs = null;
            await action(step)();
            LocalHistoryStepChanged?.Invoke(_stepArgs ?? new LocalHistoryStepEventArgs());
            return true;
        }

        private static async Task UndoAllAsync(IEnumerable<(Func<Task> Redo, Func<Task> Undo)> steps)
        {
            foreach (var step in steps)
            {
                await step.Undo();
            }
        }

        /// <summary>
        /// Outside an open local history nothing is recorded; a new step drops the steps that
        /// could be redone.
        /// </summary>
        private void Record(Func<Task> redo, Func<Task> undo)
        {
            if (!IsLocalHistoryStarted)
            {
                return;
            }

            _undoSteps.Push((redo ?? throw new ArgumentNullException(nameof(redo)), undo ?? throw new ArgumentNullException(nameof(undo))));
            _redoSteps.Clear();
        }

        private (string EditId, string StateId)? StoreCurrentEdit()
        {
            var layer = _composer?.CurrentLayer;
            var editId = layer?.GetEdits()?.FirstOrDefault(edit => edit.IsCurrent)?.Id;
            return editId == null ? null : (editId, layer.StoreEditFully(editId));
        }

        private static async Task RestoreAsync(ILayerModel layer, (string EditId, string StateId) state, Action<string> updateEdit)
        {
            await layer.RestoreEditFullyAsync(state.EditId, state.StateId);
            updateEdit?.Invoke(state.EditId);
        }

        private static Func<Task> ToTask(Action action) => action == null ? null : () =>
        {
            action();
            return Task.CompletedTask;
        };
    }
}
