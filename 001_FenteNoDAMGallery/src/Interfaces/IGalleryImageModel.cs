using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.Interfaces;
using System;
using System.Threading.Tasks;

namespace FenteNo.DAM.Gallery.Interfaces;

/// <summary>
/// Prepares DAM business logic for View.
/// </summary>
public interface IGalleryImageModel : IPreviewGalleryImageModel, IDAMImageModelBehavior, IDisposable
{
    /// <summary>
    /// Gets reference to DAMModel logic, that fetches data directly from DAM.
    /// </summary>
    IDAMImageModel DamModel { get; }

    /// <summary>
    /// Gets image file Name without extension
    /// </summary>
    string FileName { get; }

    /// <summary>
    /// Gets whether AbsoluteImagePath is accessible.
    /// </summary>
    bool IsPathAccessible { get; }

    /// <summary>
    /// Gets whether image id is super-selected (the images under the last selected one)
    /// </summary>
    bool IsSuperSelected { get; }

    /// <summary>
    /// Gets whether user attributes(Rating,Color,Flag) are accessible.
    /// </summary>
    bool IsUserAttributesEnabled { get; }

    /// <summary>
    /// Gets or sets whether the image is part of a multi-selection.
    /// </summary>
    bool IsMultiSelected { get; set; }

    /// <summary>
    /// It returns a value uniquely identifying this image. It is intended for Rx Distinct method. 
    /// </summary>
    new string Guid { get; }


    /// <summary>
    /// Checks if previewdrag from this element requires Move Image To Node Behavior.
    /// </summary>
    bool AllowDrag { get; }

    /// <summary>
    /// Called by ImageViewModel when this item becomes visible
    /// </summary>
    new void NotifyImageVisible();

    /// <summary>
    /// Called by ImageViewModel when this item becomes invisible
    /// </summary>
    new void NotifyImageHidden();

    /// <summary>
    /// Reflects the last NotifyImageVisible or NotifyImageHidden call.
    /// </summary>
    bool IsVisible { get; }

    /// <summary>
    /// Checks if requires to proceed with DoubleClick to switch between Gallery view and Single Image View
    /// </summary>
    bool CanNavigateToSingleImageView();

    /// <summary>
    /// Switches the Gallery UI state and navigates to Single Image View (single image view)
    /// </summary>
    void NavigateToSingleImageDevelopView();

    /// <summary>
    /// Updates color contextes.
    /// </summary>
    Task UpdateColorContextAsync();

    /// <summary>
    /// Called whenever the user selects any image from the list.
    /// </summary>
    /// <param name="isSuperSelected">Whether the image is super-selected</param>
    void SetSuperSelected(bool isSuperSelected);

    /// <summary>
    /// Date used for ordering and date-range display of the image.
    /// </summary>
    DateTime GetImageDateTime();

    /// <summary>
    /// Sets the event listener.
    /// </summary>
    /// <param name="galleryImageModelEventsListener">The listener of the image model events</param>
    void SetBehavior(IGalleryImageModelBehavior galleryImageModelEventsListener);
}
