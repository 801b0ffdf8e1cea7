using FenteNo.DAM.Infrastructure.Enums;
using System;

namespace FenteNo.DAM.Gallery.Interfaces;

/// <summary>
/// Base interface for all events of DAM gallery logic.
/// </summary>
public interface IGalleryImageModelBehavior
{
    /// <summary>
    /// Occurs when the Image is accessible.
    /// </summary>
    event Action AccessibilityAltered;

    /// <summary>
    /// Called when image preview is updated
    /// </summary>
    void UIPreviewUpdated();

    /// <summary>
    /// Called when the image is selected
    /// </summary>
    void ImageSelected();

    /// <summary>
    /// Called when lots of images are selected
    /// </summary>
    void ImageMultiSelected();

    /// <summary>
    /// Called when the image is unselected
    /// </summary>
    void ImageUnselected();

    /// <summary>
    /// Called when the Aspect Ratio is changed
    /// </summary>
    void AspectRatioChanged();

    /// <summary>
    /// Called when the image is updated
    /// </summary>
    void AccessibilityUpdated();

    /// <summary>
    /// Called when the image is accessible or not accessible
    /// </summary>
    /// <param name="accessibility">The new accessibility status</param>
    void AccessibilityChanged(bool accessibility);

    /// <summary>
    /// Called when the image is changed to RAW
    /// </summary>
    void IsRAWChanged();

    /// <summary>
    /// Called when the image state is changed
    /// </summary>
    void ImageStateChanged();

    /// <summary>
    /// Called when the Image Preview data is updating
    /// </summary>
    /// <param name="isUpdating">Whether the preview is updating</param>
    void ImagePreviewUpdating(bool isUpdating);

    /// <summary>
    /// Called when the IsRaw and IsJpg status are different
    /// </summary>
    /// <param name="rawJpgType">The new status</param>
    void RawJpgTypeChanged(RawJpgType rawJpgType);

    /// <summary>
    /// Called when the image rating is changed
    /// </summary>
    /// <param name="rating">The new rating</param>
    void RatingUpdated(int rating);

    /// <summary>
    /// Called when the image color is changed
    /// </summary>
    /// <param name="imageColorType">The new color</param>
    void ColorUpdated(ImageColorType imageColorType);

    /// <summary>
    /// Called when the image flag is changed
    /// </summary>
    /// <param name="imageFlagType">The new flag</param>
    void FlagUpdated(ImageFlagType imageFlagType);
}
