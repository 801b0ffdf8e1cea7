using System.Collections.Generic;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;

namespace Common.ImageProcessing.Factories
{
    /// <summary>
    /// Creates the engine composer of an image: for editing, or for export only. The tool lists
    /// name the tools the editor offers on the base layer, on adjustment layers and on each kind
    /// of people layer.
    /// </summary>
    public interface IComposerFactory
    {
        IComposer CreateComposer(string imagePath, string templatesFolderPath, string colorProfile, IEnumerable<ToolDescription> activeTools,
            IEnumerable<ToolDescription> adjustmentLayerTools, IEnumerable<IEnumerable<ToolDescription>> peopleLayersTools, string imageGuid);

        IComposer CreateComposerOnlyForExport(string imagePath, string templatesFolderPath, string colorProfile, IEnumerable<ToolDescription> activeTools,
            IEnumerable<ToolDescription> adjustmentLayerTools, IEnumerable<IEnumerable<ToolDescription>> peopleLayersTools, string imageGuid);
    }
}
