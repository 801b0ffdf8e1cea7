/*
 * Callbacks through which an image tells whatever shows it about selection, edit state, preview
 * progress and results, accessibility, RAW state, RAW/JPG pairing, aspect ratio, rating, color and
 * flag changes.
 */
using System.Threading;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.Interfaces
{
    /// <summary>
    /// What shows an image (a gallery tile) and is told of its image's changes.
    /// </summary>
    public interface IDAMImageModelBehavior
    {
        /// <summary>
        /// The token is passed along with the preview update request.
        /// </summary>
        void EnqueueUpdatePreview(CancellationToken cancellationToken);

        void ImageSelected();

        void ImageMultiSelected();

        void ImageUnselected();

        void ImageStateChanged();

        void ImagePreviewUpdating(bool isUpdating);

        void AccessibilityChanged(bool accessibility);

        void IsRAWChanged();

        void AccessibilityUpdated();

        void AspectRatioChanged();

        /// <summary>
        /// Receives the finished preview together with its size and state hash.
        /// </summary>
        void PreviewUpdated(IImagePreviewDataModel args);

        void RawJpgTypeChanged(RawJpgType rawJpgType);

        void RatingUpdated(int rating);

        void ColorUpdated(ImageColorType imageColorType);

        void FlagUpdated(ImageFlagType imageFlagType);
    }
}
