using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Infrastructure.Enums.Import;

namespace FenteNo.DAM.Core.Interfaces.Managers
{
    public interface IImageImportingManager
    {
        bool IsFoldersImporting { get; }

        /// <summary>
        /// Reads the image's size and capture time from its file if they are not read yet, then
        /// calls back with the token unless it was cancelled.
        /// </summary>
        void ForceUpdateShortImagesMetadata(IDAMImageModel imageModel, CancellationToken cancellationToken, Action<CancellationToken> onUpdated);

        /// <summary>
        /// Reads, in the background, the size and capture time of the images that do not have
        /// them yet.
        /// </summary>
        Task UpdateShortImagesMetadataIfNeededAsync(IEnumerable<IDAMImageModel> imageModels, CatalogNodeModel catalogNode);

        /// <summary>
        /// Copies or moves the source folder's images into a folder of the catalog, laid out as
        /// chosen, and adds them to the catalog.
        /// </summary>
        Task<IReadOnlyCollection<IDAMImageModel>> ImportImagesAsync(string sourceFolder, FolderNodeModel targetFolder,
            ImportImageActionType action, OrganizeFoldersType organize, bool includeSubfolders);

        /// <summary>
        /// Stops the metadata reading under way.
        /// </summary>
        void StopUpdate();
    }
}
