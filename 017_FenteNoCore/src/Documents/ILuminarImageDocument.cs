/*
 * Extends IImageDocument with a cleanup-preparation step and two ways of loading an image into a
 * document: LoadImageAsync for a newly opened image, and LoadImageFromDocumentAsync for an image
 * restored from a saved document.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using CyraTo;

namespace FenteNo.Core.Documents
{
    public interface ILuminarImageDocument : IImageDocument
    {
        void PrepareDocumentClean();

        Task LoadImageFromDocumentAsync(
            IRenderManager renderManager,
            CancellationToken cancellationToken,
            IMiplImage image,
            ImageInfo imageInfo,
            FileInfo documentInfo);

        Task LoadImageAsync(IRenderManager renderManager,
            CancellationToken token,
            IMiplImage image,
            ImageInfo imageInfo,
            FileInfo imageInfoFileInfo);
    }
}
