using System;
using System.Collections.Generic;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Factories;
using Common.ImageProcessing.Primitives;

namespace ImageProcessing
{
    /// <summary>
    /// Creates the engine composer of an image (loading starts with the composer's
    /// StartLoadImage) and the engine's previews.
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

        /// <summary>
        /// The image at the path with the saved state, rendered whole within the size; null when
        /// the engine cannot read the image. The engine reads the file either way, so whether the
        /// editor has the image loaded makes no difference; it renders in its own colours.
        /// </summary>
        public ICommonImageInfo CreatePreview(string filePath, bool isImageLoaded, StateSettings stateSettings, IntSize size, string colorProfileFile)
        {
            using var miplApi = new MiplApi(filePath, null, null, null, null, null, true);
            miplApi.SetColorProfile(colorProfileFile);
            miplApi.LoadImage(stateSettings, null, true);
            MiplApi.RenderedImage image = miplApi.RenderPreview(size);
            return image == null ? null : new CreatedImageInfo(image.Width, image.Height, image.Pixels, image.Rect);
        }

        /// <summary>
        /// Previews of presets on the image of the editor's composer, which must be one this
        /// factory made.
        /// </summary>
        public IPresetPreviewComposer CreatePresetPreviewComposer(IBaseImageComposer baseImageComposer)
        {
            ArgumentNullException.ThrowIfNull(baseImageComposer);
            if (baseImageComposer.GetComposer() is not Composer composer)
                throw new ArgumentException("The image composer does not work through an engine composer.", nameof(baseImageComposer));

            return new PresetPreviewComposer(composer);
        }
    }
}
