using System.Collections.Generic;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Primitives;

namespace Common.ImageProcessing.Factories
{
    /// <summary>
    /// Creates the engine composer of an image: for editing, or for export only. The tool lists
    /// name the tools the editor offers on the base layer, on adjustment layers and on each kind
    /// of people layer. It also renders previews: of an image file with a saved state, and of
    /// presets on an image as it is edited.
    /// </summary>
    public interface IComposerFactory
    {
        IComposer CreateComposer(string imagePath, string templatesFolderPath, string colorProfile, IEnumerable<ToolDescription> activeTools,
            IEnumerable<ToolDescription> adjustmentLayerTools, IEnumerable<IEnumerable<ToolDescription>> peopleLayersTools, string imageGuid);

        IComposer CreateComposerOnlyForExport(string imagePath, string templatesFolderPath, string colorProfile, IEnumerable<ToolDescription> activeTools,
            IEnumerable<ToolDescription> adjustmentLayerTools, IEnumerable<IEnumerable<ToolDescription>> peopleLayersTools, string imageGuid);

        ICommonImageInfo CreatePreview(string filePath, bool isImageLoaded, StateSettings stateSettings, IntSize size, string colorProfileFile);

        IPresetPreviewComposer CreatePresetPreviewComposer(IBaseImageComposer baseImageComposer);
    }
}
