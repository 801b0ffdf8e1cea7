using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ImageProcessing.Layers;

namespace Common.Infrastructure.ImageProcessing.Composer
{
    public interface IImageComposer : IDisposable
    {
        ILayerModel CurrentLayer { get; }

        ILayerModel BaseLayer { get; }

        bool IsImageRaw { get; }

        float ISO { get; }

        IReadOnlyCollection<ILayerModel> GetLayers();

        ILayerModel GetLayerById(string id);

        EditGroupWithPersonalLayersModel[] GetPeopleLayers();

        void SetCurrentLayer(ILayerModel layer);

        void BindLayer(string layerId);

        void BindLayers(IEnumerable<string> layersIds);

        void SetLayerParametersToDefault(string layerId);

        ImgMetadata GetMetadata(string layerId);

        void EnableHighResolution();

        void DisableHighResolution();

        void SetShowHotPixels(bool isShow);

        void SetShowColdPixels(bool isShow);

        int DumpState(bool isNeedSave = false);

        /// <summary>
        /// Fills the current edit's mask; returns the id of the mask's new state.
        /// </summary>
        string FillMask();

        string InvertMask();

        string ClearMask();

        void CopyMask();

        void PasteMask();

        void SetShowMask(bool isShowMask);

        /// <summary>
        /// The guid of the image the composer holds.
        /// </summary>
        string ImageGuid { get; }

        /// <summary>
        /// Raised with the image rendered for export.
        /// </summary>
        event Action<IExportImageInfo> ExportRequested;

        /// <summary>
        /// Waits until the composer's image has taken its latest edits.
        /// </summary>
        Task WaitUpdateStateAsync();

        /// <summary>
        /// Renders the image at the size for export; ExportRequested brings it.
        /// </summary>
        void GenerateDataForExport(IntSize size, bool isPreview);

        void CleanComposer();

        void ShutDown();

        void RemoveLayer(string layerId, string layerName, bool isDiscardAction = false);

        event Action<IReadOnlyCollection<AIMaskingObject>> AiMaskingObtained;

        event Action<IReadOnlyCollection<AIMaskingObject>> BackgroundRemovalObtained;

        event Action<bool> HasAiObjectObtained;

        event Action<bool> SmartObjectMaskInitialized;

        event Action<bool> LuminosityMaskInitialized;

        /// <summary>
        /// Keeps the image's current edit state as its last one.
        /// </summary>
        Task SaveLastStateAsync();

        void StartStroke();

        void FinishStroke();

        void AppendLuminosity(LuminositySettings settings, bool applyToPreview);

        void ResetLuminosity();

        LuminositySettings CalculateLuminosityBrackets(string layerId, IntPoint point);
    }
}
