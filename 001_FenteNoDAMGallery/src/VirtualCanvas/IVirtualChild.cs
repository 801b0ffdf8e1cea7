using System.Windows;

namespace FenteNo.DAM.Gallery.VirtualCanvas;

/// <summary>
/// Interface Virtual child repsents a visual reepresentation of data value needed to proceed in virtualization of chilren.
/// </summary>
public interface IVirtualChild
{
    /// <summary>
    /// Gets or sets index in the collection.
    /// </summary>
    int Index { get; set; }

    /// <summary>
    /// Gets area ocupied by the child
    /// </summary>
    Rect GalleryBounds { get; }

    /// <summary>
    /// Gets bounds of the horizontal stripe the item belongs to.
    /// </summary>
    Rect HorizontalStripeBounds { get; }

    /// <summary>
    /// Is called when the object becomes visible during the scrolling.
    /// </summary>
    void AppearInVisibleRange();

    /// <summary>
    /// Is called when the object is hidden during the scrolling.
    /// </summary>
    void DisappearFromVisibleRange();
}
