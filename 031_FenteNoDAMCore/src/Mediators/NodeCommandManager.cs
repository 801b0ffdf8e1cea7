using System.Collections.Generic;
using Common.Infrastructure.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Shared commands on catalog nodes: add a folder, import into one, select a node, go to an
    /// image's folder or day, remove an image from the current node or images from a collection.
    /// </summary>
    public class NodeCommandManager
    {
        /// <summary>
        /// Adds a folder to the catalog; with a folder node, below that one.
        /// </summary>
        public MediatorCommand<FolderNodeModel> AddRefFolder { get; } = new MediatorCommand<FolderNodeModel>();

        /// <summary>
        /// Imports images into a folder of the catalog.
        /// </summary>
        public MediatorCommand<FolderNodeModel> ImportImages { get; } = new MediatorCommand<FolderNodeModel>();

        public MediatorCommand GoToDayNode { get; } = new MediatorCommand();

        public MediatorCommand GoToFolder { get; } = new MediatorCommand();

        public MediatorCommand RemoveImage { get; } = new MediatorCommand();

        public MediatorCommand<IEnumerable<IDAMImageModel>> RemoveFromCollection { get; } = new MediatorCommand<IEnumerable<IDAMImageModel>>();

        public MediatorCommand<CatalogNodeModel> SelectNode { get; } = new MediatorCommand<CatalogNodeModel>();
    }
}
