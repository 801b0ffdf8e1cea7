using System.Collections.Generic;
using Common.Infrastructure.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Shared commands on catalog nodes: select a node, go to an image's folder or day, remove an
    /// image from the current node or images from a collection.
    /// </summary>
    public class NodeCommandManager
    {
        public MediatorCommand GoToDayNode { get; } = new MediatorCommand();

        public MediatorCommand GoToFolder { get; } = new MediatorCommand();

        public MediatorCommand RemoveImage { get; } = new MediatorCommand();

        public MediatorCommand<List<IDAMImageModel>> RemoveFromCollection { get; } = new MediatorCommand<List<IDAMImageModel>>();

        public MediatorCommand<CatalogNodeModel> SelectNode { get; } = new MediatorCommand<CatalogNodeModel>();
    }
}
