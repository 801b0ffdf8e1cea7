/*
 * A gallery image model that exposes its preview image.
 */
using Common.Infrastructure.Images;

namespace FenteNo.DAM.Infrastructure.Interfaces
{
    public interface IPreviewGalleryImageModel
    {
        IPreviewImage PreviewImage { get; }
    }
}
