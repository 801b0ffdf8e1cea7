using System.Collections.Generic;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Factories;

namespace ImageProcessing
{
    /// <summary>
    /// Creates the engine composer of an image. Loading starts with the composer's
    /// StartLoadImage.
    /// </summary>
    public class ComposerFactory : IComposerFactory
    {
        public IComposer CreateComposer(string imagePath, string templatesFolderPath, string colorProfile, IEnumerable<ToolDescription> activeTools,
            IEnumerable<ToolDescription> adjustmentLayerTools, IEnumerable<IEnumerable<ToolDescription>> peopleLayersTools, string imageGuid)
        {
            var miplApi = new MiplApi(imagePath, templatesFolderPath, activeTools, adjustmentLayerTools, peopleLayersTools, imageGuid, false);
            return new Composer(miplApi, colorProfile);
        }

        /// <summary>
        /// An export-only composer keeps no history: it never reports its state for saving.
        /// </summary>
        public IComposer CreateComposerOnlyForExport(string imagePath, string templatesFolderPath, string colorProfile, IEnumerable<ToolDescription> activeTools,
            IEnumerable<ToolDescription> adjustmentLayerTools, IEnumerable<IEnumerable<ToolDescription>> peopleLayersTools, string imageGuid)
        {
            var miplApi = new MiplApi(imagePath, templatesFolderPath, activeTools, adjustmentLayerTools, peopleLayersTools, imageGuid, true);
            return new Composer(miplApi, colorProfile);
        }
    }
}
