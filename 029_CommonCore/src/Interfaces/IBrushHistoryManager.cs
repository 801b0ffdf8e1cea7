using System;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing.Composer;

namespace Common.Core.Interfaces
{
    public interface IBrushHistoryManager
    {
        /// <summary>
        /// Raised when an undo or redo moves the open local history by a step.
        /// </summary>
        event Action<LocalHistoryStepEventArgs> LocalHistoryStepChanged;

        /// <summary>
        /// Opens a brush tool's local history on the composer; updateEdit is called with the id
        /// of each edit that a step changes, and the name is the image history step's.
        /// </summary>
        void StartLocalHistory(IImageComposer composer, Action<string> updateEdit = null, string historyName = null);

        void FinishLocalHistory();

        void AddInitOperation();

        void AddAction(Action redoAction, Action undoAction);

        void AddOperation(MaskingType maskingType);

        /// <summary>
        /// Records that the object's mask was just taken away from the composer.
        /// </summary>
        void AddRemoveMaskingObjectOperation(MaskingType maskingType, AIMaskingObject maskingObject);

        /// <summary>
        /// The id of the mask kept when the local history was opened.
        /// </summary>
        string InitialMaskId { get; }

        /// <summary>
        /// Whether the tool session's changes are thrown away when it ends.
        /// </summary>
        void SetDiscardChanges(bool discardChanges);
    }
}
