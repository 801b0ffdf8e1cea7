namespace Common.PresetsList.Models.PresetPreview.Cache
{
    /// <summary>
    /// Keeps the presets' previews rendered over the current image.
    /// </summary>
    public interface IPresetPreviewManager
    {
        void ClearCache();
    }
}
