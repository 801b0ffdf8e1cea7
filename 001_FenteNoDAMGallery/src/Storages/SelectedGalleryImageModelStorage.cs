/*
 * Exposes the preview model of the image currently selected in a shared gallery image collection,
 * through the getter interface it implements.
 */
using FenteNo.DAM.Gallery.Collections;
using FenteNo.DAM.Infrastructure.Interfaces;
using FenteNo.DAM.Infrastructure.Interfaces.Gallery;

namespace FenteNo.DAM.Gallery.Storages
{
    public class SelectedGalleryImageModelStorage : ISelectedGalleryImageModelGetter
    {
        private readonly GalleryImagesCollection _imagesCollection;

        /// <summary>
        /// Yields null when the collection, its current selection or that selection's model is
        /// absent, instead of throwing.
        /// </summary>
        public IPreviewGalleryImageModel CurrentGalleryImage => _imagesCollection?.CurrentSelectedImage?.Model;

        public SelectedGalleryImageModelStorage(GalleryImagesCollection imagesCollection)
        {
            _imagesCollection = imagesCollection;
        }
    }
}
