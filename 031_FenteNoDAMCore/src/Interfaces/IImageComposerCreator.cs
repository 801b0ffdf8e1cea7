using Common.Infrastructure.ImageProcessing.Composer;
using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.Interfaces
{
    public interface IImageComposerCreator
    {
        /// <summary>
        /// A composer of its own for a gallery image, apart from the one being edited.
        /// </summary>
        IImageComposer CreateComposerForGalleryImage(IDAMImageModel imageModel);
    }
}
