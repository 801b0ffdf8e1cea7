using System.Threading.Tasks;
using Common.ImageProcessing.Primitives;

namespace Common.Infrastructure.ImageProcessing
{
    /// <summary>
    /// Renders the previews of presets over the current image. While generations run (between
    /// GenerationStarted and GenerationFinished) its composer is not disposed.
    /// </summary>
    public interface IPresetPreviewGenerator
    {
        string ImageGuid { get; }

        string ImageId { get; }

        void GenerationStarted();

        void GenerationFinished();

        /// <summary>
        /// The image with the preset applied, scaled down; null when it cannot be made.
        /// </summary>
        ICommonImageInfo GeneratePreview(PresetSettings presetSettings);

        Task DisposeComposerAsync();
    }
}
