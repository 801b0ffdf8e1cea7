/*
 * Lets concrete engine layers fire their notifications through protected Raise methods, since only
 * the declaring class may invoke the events. Most Raise methods pass their arguments straight on,
 * but two kinds reshape their input. RaiseCurrentEditStatusChanged and RaiseEditRestored both feed
 * SetEditStatusChanged with a fixed ProcessingType. The three erase methods turn an
 * InpaintTaskStatus into an ImageInpaintStatuses through ToInpaintStatus. Every raise is
 * null-conditional, so it does nothing when no handler is attached.
 */
using System;
using System.Collections.Generic;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Primitives;

namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// The base of an engine layer: the events it raises, the Raise methods that adapt the
    /// engine's callbacks to them, and the calls every engine layer implements.
    /// </summary>
    public abstract class BaseLayer
    {
        public event Action<ProcessingType, ProcessingStatusEnum, string> ToolProcessingStatusChanged;

        public event Action<ProcessingType, ProcessingStatusEnum> SetEditStatusChanged;

        public event Action<ImageInpaintStatuses> EraseWiresRequested;

        public event Action<ImageInpaintStatuses> EraseDustRequested;

        public event Action<ImageInpaintStatuses> EraseMaskedRequested;

        public event Action EditCollectionReseted;

        public event Action EditCollectionRestored;

        public event Action<ICommonImageInfo> PreviewChanged;

        /// <summary>
        /// Passes the type, status and tool name through with no cast, unlike
        /// RaiseCurrentEditStatusChanged, which receives a raw int.
        /// </summary>
        protected void RaiseToolProcessingStatusChanged(ProcessingType type, ProcessingStatusEnum status, string toolName)
        {
            ToolProcessingStatusChanged?.Invoke(type, status, toolName);
        }

        /// <summary>
        /// Fires SetEditStatusChanged despite the method's name, and the type is always
        /// EffectApplied. The int is cast to ProcessingStatusEnum unchecked, so a number the enum
        /// does not name passes through as it is.
        /// </summary>
        protected void RaiseCurrentEditStatusChanged(int status)
        {
            SetEditStatusChanged?.Invoke(ProcessingType.EffectApplied, (ProcessingStatusEnum)status);
        }

        /// <summary>
        /// Shares SetEditStatusChanged with the method above but always sends Restore with
        /// Finished, so handlers must tell the two apart by the ProcessingType argument.
        /// </summary>
        protected void RaiseEditRestored()
        {
            SetEditStatusChanged?.Invoke(ProcessingType.Restore, ProcessingStatusEnum.Finished);
        }

        /// <summary>
        /// The three erase methods differ only in their event. Because ToInpaintStatus folds every
        /// unnamed task status into UnsupportedFormat, a handler cannot recover which task status
        /// it actually was.
        /// </summary>
        protected void RaiseEraseWiresRequested(InpaintTaskStatus status)
        {
            EraseWiresRequested?.Invoke(ToInpaintStatus(status));
        }

        protected void RaiseEraseDustRequested(InpaintTaskStatus status)
        {
            EraseDustRequested?.Invoke(ToInpaintStatus(status));
        }

        protected void RaiseEraseMaskedRequested(InpaintTaskStatus status)
        {
            EraseMaskedRequested?.Invoke(ToInpaintStatus(status));
        }

        /// <summary>
        /// Fires EditCollectionReseted; this method and RaiseRestoreEditCollection both fire events
        /// that take no argument.
        /// </summary>
        protected void RaiseResetEditCollection()
        {
            EditCollectionReseted?.Invoke();
        }

        protected void RaiseRestoreEditCollection()
        {
            EditCollectionRestored?.Invoke();
        }

        protected void RaisePreviewChanged(ICommonImageInfo preview)
        {
            PreviewChanged?.Invoke(preview);
        }

        /// <summary>
        /// A task status the list does not name is reported as an unsupported format.
        /// </summary>
        private static ImageInpaintStatuses ToInpaintStatus(InpaintTaskStatus status) => status switch
        {
            InpaintTaskStatus.Success => ImageInpaintStatuses.Success,
            InpaintTaskStatus.SizesMismatch => ImageInpaintStatuses.SizesMismatch,
            _ => ImageInpaintStatuses.UnsupportedFormat
        };

        public abstract bool IsMonochrome { get; }

        public abstract void Dispose();

        public abstract void Disable();

        public abstract void Enable();

        public abstract void Remove();

        public abstract void SetName(string name);

        public abstract void RemoveInactiveEdits();

        public abstract void RemoveCurrentEdit();

        public abstract void ResetCurrentEdit();

        public abstract void ResetEdit(string editId);

        /// <summary>
        /// StoreEdit, StoreEditFully, StoreCurrentEdit, StoreEditCollection, StoreLayerProperties
        /// and StoreAdjustmentLayerState all return a string; RestoreAdjustmentLayerState and
        /// RestoreLayerProperties take a string id.
        /// </summary>
        public abstract string StoreEdit(string editId);

        public abstract string StoreEditFully(string editId);

        public abstract string StoreCurrentEdit();

        public abstract string StoreEditCollection();

        public abstract void ResurrectAndApplyEdit(string editId);

        public abstract IReadOnlyCollection<IEdit> GetEdits();

        public abstract bool LayerSourceIsRawImage();

        public abstract void FlipHorizontally();

        public abstract void FlipVertically();

        public abstract void SetTransform(MatrixData matrixData);

        public abstract MatrixData GetTransform();

        public abstract MatrixData GetDefaultTransform();

        public abstract void SetOpacity(float opacity);

        public abstract float GetOpacity();

        public abstract void SetBlendMode(IMiplBlendMode blendMode);

        public abstract IMiplBlendMode GetBlendMode();

        public abstract void ResetLayerProperties();

        public abstract string StoreLayerProperties();

        public abstract string StoreAdjustmentLayerState();

        public abstract void RestoreAdjustmentLayerState(string stateId);

        public abstract void RestoreLayerProperties(string storedLayerPropertiesId);

        public abstract bool HasDefaultProperties();

        public abstract void SetAutoScale(ScaleMode scaleMode);

        public abstract void BeginEraseModeOnLayer();

        public abstract void RestoreMasked();

        public abstract void FinishEraseMode();

        public abstract void EraseDust();

        public abstract void EraseWires();

        public abstract void EraseMasked();

        public abstract string Id { get; }

        public abstract void EnableCurrentEdit();

        public abstract void DisableCurrentEdit();

        public abstract IEdit GetCurrentEdit();

        /// <summary>
        /// GetParametersForCurrentEdit and GetEditParameters return one dictionary of parameter
        /// lists keyed by string. GetLayerParameters returns a list of such dictionaries, the shape
        /// SetLayerParameters takes back.
        /// </summary>
        public abstract Dictionary<string, List<IParameter>> GetParametersForCurrentEdit();

        public abstract Dictionary<string, List<IParameter>> GetEditParameters(string editId);

        public abstract IntSize GetSize();

        public abstract ScaleMode GetOriginalScaleMode();

        public abstract bool GetCurrentEditHasMask();

        public abstract bool GetCurrentEditHasDefaultParameters();

        /// <summary>
        /// EnableEdit and DisableEdit act on an edit id, like GetIsEditHasMask and
        /// GetIsEditHasDefaultParameters, while the current-edit versions above take no id.
        /// </summary>
        public abstract void EnableEdit(string editId);

        public abstract void DisableEdit(string editId);

        public abstract bool GetIsEditHasMask(string editId);

        public abstract bool GetIsEditHasDefaultParameters(string editId);

        /// <summary>
        /// GetIsBinded reports a bool, while Bind and Unbind take no arguments and return nothing.
        /// </summary>
        public abstract bool GetIsBinded();

        public abstract void Bind();

        public abstract void Unbind();

        public abstract List<Dictionary<string, List<IParameter>>> GetLayerParameters();

        public abstract void SetLayerParameters(List<Dictionary<string, List<IParameter>>> parameters);

        public abstract void SetLayerParametersToDefault();
    }
}
