using System;
using System.Collections.Generic;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Primitives;
using System.Threading.Tasks;
using Common.Infrastructure.ImageProcessing.Layers.Edits;

namespace Common.Infrastructure.ImageProcessing.Layers
{
    public interface ILayerModel : IDisposable
    {
        string Id { get; }

        bool IsBaseLayer { get; }

        bool IsPeopleLayer { get; }

        bool IsMonochrome { get; }

        bool IsBinded { get; }

        bool EffectRenderInProgress { get; }

        /// <summary>
        /// Raised with the layer's id when its edits change.
        /// </summary>
        event Action<string> LayerUpdated;

        /// <summary>
        /// Raised when an edit of the layer was removed.
        /// </summary>
        event Action EditRemoved;

        /// <summary>
        /// Raised with the layer's id when a person's layer in it changes.
        /// </summary>
        event Action<string> PeopleLayerUpdated;

        /// <summary>
        /// Raised with the layer's id when a parameter's render has finished.
        /// </summary>
        event Action<string> ParamRenderFinished;

        string GetLayerFileName();

        void SetHasMask(bool hasMask);

        /// <summary>
        /// Raised with the new value when HasMask changes.
        /// </summary>
        event Action<bool> HasMaskChanged;

        IMiplBlendMode GetBlendMode();

        float GetOpacity();

        void SetOpacity(float opacity);

        /// <summary>
        /// Clears the mask and sets the layer's opacity, blend mode and the like back to default.
        /// </summary>
        void ResetLayerProperties();

        IEditModel[] GetEdits();

        void ClearEditsCache();

        void UpdateIsBinded();

        /// <summary>
        /// Keeps the edit's whole state and returns the id it is kept under.
        /// </summary>
        string StoreEditFully(string editId);

        Task<bool> RestoreEditFullyAsync(string editId, string editStateId);

        /// <summary>
        /// Puts the edit's parameters back to their defaults; raiseEvents tells the edit's listeners.
        /// </summary>
        void ResetEdit(string editId, bool raiseEvents = true);

        void Bind();

        void Disable();

        void DisableEdit(string editId);

        void Enable();

        void EnableEdit(string editId);

        void EraseDust();

        void EraseMasked();

        void EraseWires();

        Dictionary<string, List<IParameter>> GetEditParameters(string editId);

        bool GetIsEditHasDefaultParameters(string editId);

        bool GetIsEditHasMask(string editId);

        List<Dictionary<string, List<IParameter>>> GetLayerParameters();

        bool HasDefaultProperties();

        bool HasMask { get; }

        bool IsLayerRaw { get; }

        bool IsNewLayer { get; set; }

        string Name { get; }

        PersonGroupType? PersonGroupType { get; }

        void ResetEdits();

        void ResetIsNewLayer();

        Task<bool> RestoreEditAsync(string editId, string editStateId);

        void RestoreMasked();

        void ResurrectAndApplyEdit(string editId);

        void SetCurrentEdit(string editId);

        void SetEffectParameter(string editId, string effectName, string paramName, float newValue, object optionalData = null, bool isPreview = false);

        void SetEffectParameters(string editId, List<Tuple<string, string, float>> parameters, bool isPreview = false);

        void SetLayerParameters(List<Dictionary<string, List<IParameter>>> parameters);

        void SetLayerParametersToDefault();

        void SetName(string name);

        string StoreEdit(string editId);

        void Unbind();

        bool IsEnabled { get; }

        event Action PreviewChanged;

        void SetBlendMode(IMiplBlendMode miplBlendMode);

        void FlipVertically();

        void FlipHorizontally();

        string StoreAdjustmentLayerState();

        void RestoreAdjustmentLayerState(string stateId);
        // Erase mode, and the layer's transform (LayerModel carries them).
        bool IsErasing { get; }

        void BeginEraseModeOnLayer(string editId);

        void FinishEraseMode();

        event Action<ImageInpaintStatuses, string> EraseDustRequested;

        event Action<ImageInpaintStatuses, string> EraseMaskedRequested;

        event Action<ImageInpaintStatuses, string> EraseWiresRequested;

        IntSize GetSize();

        MatrixData GetTransform();

        MatrixData GetDefaultTransform();

        void SetTransform(MatrixData matrixData);

        event Action Reset;

        ScaleMode GetOriginalScaleMode();

        void SetAutoScale(ScaleMode scaleMode);
    }
}
