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

        /// <summary>
        /// Records a mask step: within a local history, the stroke just made on the current edit;
        /// outside one, the mask made in the masking panel, as one step of the image's history.
        /// </summary>
        void AddOperation(MaskingType maskingType);

        /// <summary>
        /// Begins masking the composer's current layer in the masking panel: its mask is kept as
        /// InitialMaskId, and the layer as the state that the next mask step starts from.
        /// </summary>
        void StartMasking(IImageComposer composer);

        /// <summary>
        /// Ends the masking begun by StartMasking: its kept mask is no longer InitialMaskId.
        /// </summary>
        void FinishMasking();

        /// <summary>
        /// Records that the object's mask was just taken away from the composer.
        /// </summary>
        void AddRemoveMaskingObjectOperation(MaskingType maskingType, AIMaskingObject maskingObject);

        /// <summary>
        /// The id of the mask kept when the local history was opened or masking began; none once
        /// masking is finished.
        /// </summary>
        string InitialMaskId { get; }

        /// <summary>
        /// Whether the tool session's changes are thrown away when it ends.
        /// </summary>
        void SetDiscardChanges(bool discardChanges);
    }
}
