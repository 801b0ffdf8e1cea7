using Common.ImageProcessing.Primitives;

namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// Renders previews of presets on an image as it is edited, without changing it.
    /// </summary>
    public interface IPresetPreviewComposer
    {
        ICommonImageInfo CreatePresetPreview(string imageId, PresetSettings presetSettings, IntSize size, ICropAdjustment cropAdjustment, string colorProfile);

        void CleanPreviewComposer();
    }
}
