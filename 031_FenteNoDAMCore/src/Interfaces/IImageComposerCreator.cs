using System.Threading;
using Common.Infrastructure.ImageProcessing.Composer;
using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.Interfaces
{
    public interface IImageComposerCreator
    {
        /// <summary>
        /// The editor's composer for the selected image, made anew when another image (or force)
        /// asks for it.
        /// </summary>
        IImageComposer CreateImageComposer(IDAMImageModel imageModel, CancellationToken cancelToken, bool isForce);

        /// <summary>
        /// A composer of its own for a gallery image, apart from the one being edited.
        /// </summary>
        IImageComposer CreateComposerForGalleryImage(IDAMImageModel imageModel);
    }
}
