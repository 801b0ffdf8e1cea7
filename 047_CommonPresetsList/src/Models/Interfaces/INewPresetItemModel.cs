using System;
using System.Threading;
using System.Threading.Tasks;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Logics.Special;

namespace Common.PresetsList.Models.Interfaces
{
    /// <summary>
    /// One preset of the presets list: its file, name and favourite mark, applying it to the
    /// image, and its preview.
    /// </summary>
    public interface INewPresetItemModel : IDisposable
    {
        string Name { get; }

        string Uuid { get; }

        /// <summary>
        /// The preset's file.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// The name of the folder that holds the preset.
        /// </summary>
        string DirectoryName { get; }

        bool IsFavorite { get; }

        bool IsPreviewReady { get; set; }

        /// <summary>
        /// Marks or unmarks the preset as a favourite; isFavorite is left as it was stored.
        /// </summary>
        void UpdateFavorite(ref bool isFavorite);

        void UpdateName(string name);

        /// <summary>
        /// Whether the preset's file changed since it was read.
        /// </summary>
        Task<bool> GetIsChangedAsync();

        /// <summary>
        /// Applies the preset to the current image at the amount (0..1).
        /// </summary>
        void ApplyTemplate(float amount);

        void ShowPreview();

        void UpdatePreview(PresetSettings presetSettings);

        void GeneratePreview(IPresetPreviewGenerator presetPreviewGenerator, PresetSettings presetSettings, CancellationToken cancellationToken, bool isForce = false);

        void SendAnalytics(AnalyticsEventsEnum eventType, string presetName);
    }
}
