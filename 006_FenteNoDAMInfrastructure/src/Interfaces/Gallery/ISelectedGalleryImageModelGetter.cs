using FenteNo.DAM.Infrastructure.Interfaces;

namespace FenteNo.DAM.Infrastructure.Interfaces.Gallery
{
    /// <summary>
    /// Returns the model of the currently active image
    /// </summary>
    public interface ISelectedGalleryImageModelGetter
    {
        /// <summary>
        /// The model of the active image. It may be null when nothing is selected.
        /// </summary>
        IPreviewGalleryImageModel CurrentGalleryImage { get; }
    }
}
