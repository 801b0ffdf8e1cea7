/*
 * Loads an image into a document. It first gives the document's storage the image info, then
 * chooses the document's new-image load method or its saved-document load method.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Document;
using Common.Core.Interfaces;
using CyraTo;
using Common.Core.Storages;
using FenteNo.Core.Documents;

namespace FenteNo.Core.Managers
{
    public class SWPhotoEditorLoadManager : ILoadManager<ILuminarImageDocument>, IDocumentStateReporter
    {
        public event Action<Task<IImageDocument>> NewLoadStarted;

        #region Document

        public Task InitDocumentWithImageAsync(ILuminarImageDocument document, IRenderManager renderManager, IMiplImage image, ImageInfo imageInfo, bool isNewDocument,
            CancellationToken token)
        {
            document.ImageStorage.SetImageInfo(imageInfo);

            if (isNewDocument)
            {
                // imageInfo.FileInfo is passed as the document file info, so it must be non-null,
                // because the document verifies it.
                var load = document.LoadImageAsync(renderManager, token, image, imageInfo, imageInfo.FileInfo);
                // Observers receive a task that yields the document only if the load ran to
                // completion; a faulted or cancelled load leaves that task cancelled.
                NewLoadStarted?.Invoke(load.ContinueWith(_ => (IImageDocument)document, TaskContinuationOptions.OnlyOnRanToCompletion));
                return load;
            }

            return document.LoadImageFromDocumentAsync(renderManager, token, image, imageInfo, imageInfo.FileInfo);
        }

        #endregion
    }
}
