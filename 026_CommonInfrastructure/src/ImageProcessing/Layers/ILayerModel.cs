using System;
using System.Threading.Tasks;
using Common.Infrastructure.ImageProcessing.Layers.Edits;

namespace Common.Infrastructure.ImageProcessing.Layers
{
    public interface ILayerModel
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
        /// Raised with the layer's id when a person's layer in it changes.
        /// </summary>
        event Action<string> PeopleLayerUpdated;

        /// <summary>
        /// Raised with the layer's id when a parameter's render has finished.
        /// </summary>
        event Action<string> ParamRenderFinished;

        string GetLayerFileName();

        void SetHasMask(bool hasMask);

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
    }
}
