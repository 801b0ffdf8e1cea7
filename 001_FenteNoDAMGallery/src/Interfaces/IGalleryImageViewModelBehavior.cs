namespace FenteNo.DAM.Gallery.Interfaces;

/// <summary>
/// Interface called by gallery context menu commands.
/// </summary>
public interface IGalleryImageViewModelBehavior<T>
{
    /// <summary>
    /// Plain single selection of the sender.
    /// </summary>
    void ImageSelected(T sender);

    void ImageMultiSelected(T sender);

    void ImageUnselected(T sender);

    /// <summary>
    /// Extends the selection to a range ending at the sender.
    /// </summary>
    void ImageMultiSelectedRange(T sender);

    void ImageMultiSelectedRightButton(T sender);
}
