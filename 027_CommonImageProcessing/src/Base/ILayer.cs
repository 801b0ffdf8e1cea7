/*
 * Declares one composer layer: events that report processing stages, erase results and new
 * previews, and calls that edit, store and restore its edits and properties. Each Store method
 * returns a string that the matching Restore method takes back as an id. Edits are picked by the
 * string id most calls take.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Primitives;

namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// A layer of an engine composer: its edits and their parameters, its properties (opacity,
    /// blend mode, transform) and the states stored of them.
    /// </summary>
    public interface ILayer
    {
        event Action<ProcessingType, ProcessingStatusEnum, string> ToolProcessingStatusChanged;

        event Action<ProcessingType, ProcessingStatusEnum> SetEditStatusChanged;

        /// <summary>
        /// Each erase event carries an ImageInpaintStatuses, telling success from an unsupported
        /// format, mismatched sizes or a too-wide image.
        /// </summary>
        event Action<ImageInpaintStatuses> EraseWiresRequested;

        event Action<ImageInpaintStatuses> EraseDustRequested;

        event Action<ImageInpaintStatuses> EraseMaskedRequested;

        event Action<ICommonImageInfo> PreviewChanged;

        bool IsMonochrome { get; }

        void Disable();

        void Enable();

        void SetName(string name);

        void RemoveCurrentEdit();

        void ResetEdit(string editId);

        string StoreEdit(string editId);

        string StoreEditFully(string editId);

        string StoreEditCollection();

        void ResurrectAndApplyEdit(string editId);

        IReadOnlyCollection<IEdit> GetEdits();

        bool LayerSourceIsRawImage();

        void FlipHorizontally();

        void FlipVertically();

        void SetTransform(MatrixData matrixData);

        MatrixData GetTransform();

        MatrixData GetDefaultTransform();

        void SetOpacity(float opacity);

        float GetOpacity();

        /// <summary>
        /// A MiplBlendMode converts to IMiplBlendMode implicitly; the GetBlendMode result needs an
        /// explicit cast back, and casting null throws.
        /// </summary>
        void SetBlendMode(IMiplBlendMode blendMode);

        IMiplBlendMode GetBlendMode();

        void ResetLayerProperties();

        string StoreLayerProperties();

        string StoreAdjustmentLayerState();

        void RestoreAdjustmentLayerState(string stateId);

        void RestoreLayerProperties(string storedLayerPropertiesId);

        bool HasDefaultProperties();

        void SetAutoScale(ScaleMode scaleMode);

        void BeginEraseModeOnLayer();

        void RestoreMasked();

        void FinishEraseMode();

        void EraseDust();

        void EraseWires();

        void EraseMasked();

        string Id { get; }

        Dictionary<string, List<IParameter>> GetEditParameters(string editId);

        /// <summary>
        /// GetSize returns an IntSize, whose IsEmpty is true for a zero or negative side, so check
        /// it before dividing.
        /// </summary>
        IntSize GetSize();

        ScaleMode GetOriginalScaleMode();

        void EnableEdit(string editId);

        void DisableEdit(string editId);

        bool GetIsEditHasMask(string editId);

        bool GetIsEditHasDefaultParameters(string editId);

        bool GetIsBinded();

        void Bind();

        void Unbind();

        /// <summary>
        /// One parameter dictionary per list entry, in the shape GetEditParameters returns;
        /// SetLayerParameters takes the same shape back.
        /// </summary>
        List<Dictionary<string, List<IParameter>>> GetLayerParameters();

        void SetLayerParameters(List<Dictionary<string, List<IParameter>>> parameters);

        void SetLayerParametersToDefault();

        IEdit CreateEdit(ToolDescription toolDescription);

        void SetCurrentEdit(string editId);

        void SetEffectParameter(string editId, string effectName, string paramName, float newValue, object optionalData);

        /// <summary>
        /// Each tuple holds two strings and a float, as SetEffectParameter takes them but without
        /// optional data.
        /// </summary>
        void SetEffectParameters(string editId, List<Tuple<string, string, float>> parameters);

        void ResetEditCollection();

        void RestoreEditCollection(string editCollectionId);

        /// <summary>
        /// Takes a state id of the kind StoreEdit and StoreEditFully return and reports the outcome
        /// as a bool.
        /// </summary>
        Task<bool> RestoreEditAsync(string editId, string editStateId);

        Task<bool> RestoreEditFullyAsync(string editId, string editStateId);
    }
}
