using System.Collections.Concurrent;
using Common.ImageProcessing.Primitives;

namespace Common.PresetsList.Models.PresetPreview.Cache
{
    /// <summary>
    /// The presets' previews over the current image, in memory, by the image, the preset and its
    /// amount.
    /// </summary>
    public class PresetPreviewManager : IPresetPreviewManager
    {
        private readonly ConcurrentDictionary<(string ImageGuid, string Uuid, float Amount), ICommonImageInfo> _previews = new();

        public bool TryGetPreview(string imageGuid, string uuid, float amount, out ICommonImageInfo preview) =>
            _previews.TryGetValue((imageGuid, uuid, amount), out preview);

        public void AddPreview(string imageGuid, string uuid, float amount, ICommonImageInfo preview) =>
            _previews[(imageGuid, uuid, amount)] = preview;

        public void ClearCache() => _previews.Clear();
    }
}
