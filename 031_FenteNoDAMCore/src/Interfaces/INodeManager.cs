using System;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.Interfaces
{
    public interface INodeManager
    {
        CatalogNodeModel CurrentNode { get; }

        FolderNodeModel RootFolder { get; }

        NodeNavigator NodeNavigator { get; }

        /// <summary>
        /// Raised when the open catalog's nodes are made; a handler added after that is called at
        /// once.
        /// </summary>
        event Action AllNodesInitialized;

        /// <summary>
        /// Raised when the catalog's last shown images were taken out of it.
        /// </summary>
        event Action ImagesRemoved;

        /// <summary>
        /// Raised when the open catalog's root nodes are made; a handler added after that is
        /// called at once.
        /// </summary>
        event Action RootNodesInitialized;

        SmartFilterNodeModel GetSmartFilter(DefaultSmartFiltersEnum smartFilterType);

        void SelectNode(CatalogNodeModel node);

        /// <summary>
        /// Sorts the shown images again when they are sorted by the given attribute.
        /// </summary>
        void UpdateSorting(SortTypeEnum sortType);

        void StopLoadFolders();

        void ImagesRemovedFromCatalog();

        bool IsAnyNonSampleImages();
    }
}
