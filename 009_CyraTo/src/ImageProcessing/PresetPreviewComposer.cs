using System;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Primitives;

namespace ImageProcessing
{
    /// <summary>
    /// Renders previews of presets on the image of one composer, as that image is when each
    /// preview is asked for. Once cleaned it renders no more.
    /// </summary>
    internal sealed class PresetPreviewComposer : IPresetPreviewComposer
    {
        private Composer _composer;

        internal PresetPreviewComposer(Composer composer)
        {
            _composer = composer ?? throw new ArgumentNullException(nameof(composer));
        }

        /// <summary>
        /// The image id must be the composer's own (GetMiplImageId): previews are of its image
        /// only. The preview is rendered in the engine's colours, whatever the profile.
        /// </summary>
        public ICommonImageInfo CreatePresetPreview(string imageId, PresetSettings presetSettings, IntSize size, ICropAdjustment cropAdjustment, string colorProfile)
        {
            Composer composer = _composer ?? throw new ObjectDisposedException(nameof(PresetPreviewComposer));
            if (imageId != composer.GetMiplImageId())
                throw new ArgumentException($"The preview composer is for image '{composer.GetMiplImageId()}', not '{imageId}'.", nameof(imageId));

            return composer.CreatePresetPreview(presetSettings, size, cropAdjustment);
        }

        public void CleanPreviewComposer()
        {
            _composer = null;
        }
    }
}
