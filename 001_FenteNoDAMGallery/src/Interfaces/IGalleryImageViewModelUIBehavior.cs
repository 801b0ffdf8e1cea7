namespace FenteNo.DAM.Gallery.Interfaces;

/// <summary>
/// Base interface for all events of DAM gallery logic.
/// </summary>
public interface IGalleryImageViewModelUIBehavior
{
    /// <summary>
    /// Called when the Aspect Ratio is changed
    /// Updated Grid size to display the image in the right place
    /// </summary>
    void UIAspectRatioChanged();
}
