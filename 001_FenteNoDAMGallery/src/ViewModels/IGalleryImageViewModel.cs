using System;

namespace FenteNo.DAM.Gallery.ViewModels;

/// <summary>
/// A gallery tile that moves to and from the single image view with an animation.
/// </summary>
public interface IGalleryImageViewModel
{
    Action NavigateToImage { get; set; }

    Action NavigateToGallery { get; set; }
}
