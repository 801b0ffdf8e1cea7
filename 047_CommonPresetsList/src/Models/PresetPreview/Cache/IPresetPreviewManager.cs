using Common.ImageProcessing.Primitives;

namespace Common.PresetsList.Models.PresetPreview.Cache
{
    /// <summary>
    /// Keeps the presets' previews rendered over the current image.
    /// </summary>
    public interface IPresetPreviewManager
    {
        bool TryGetPreview(string imageGuid, string uuid, float amount, out ICommonImageInfo preview);

        void AddPreview(string imageGuid, string uuid, float amount, ICommonImageInfo preview);

        void ClearCache();
    }
}
