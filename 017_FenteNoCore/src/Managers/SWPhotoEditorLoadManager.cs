using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using CyraTo;
using Common.Core.Storages;
using FenteNo.Core.Documents;

namespace FenteNo.Core.Managers
{
    public class SWPhotoEditorLoadManager : ILoadManager<ILuminarImageDocument>
    {
        #region Document

        /// <summary>
        /// Stores the image info before loading, then picks the path: new documents use
        /// LoadImageAsync, reopened ones use LoadImageFromDocumentAsync; both take the document
        /// FileInfo from imageInfo.
        /// </summary>
        public Task InitDocumentWithImageAsync(ILuminarImageDocument document, IRenderManager renderManager, IMiplImage image, ImageInfo imageInfo, bool isNewDocument,
            CancellationToken token)
        {
            document.ImageStorage.SetImageInfo(imageInfo);

            if (isNewDocument)
            {
                return document.LoadImageAsync(renderManager, token, image, imageInfo, imageInfo.FileInfo);
            }

            return document.LoadImageFromDocumentAsync(renderManager, token, image, imageInfo, imageInfo.FileInfo);
        }

        #endregion
    }
}
