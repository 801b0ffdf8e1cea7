using System;

namespace FenteNo.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A folder of the catalog: a folder added to it, or one of its subfolders that holds images.
    /// Its images are those in it and in its subfolders.
    /// </summary>
    public class FolderNodeModel : CatalogNodeModel
    {
        public FolderNodeModel(long id, string name, string path)
            : base(id, name, path ?? name)
        {
            Path = path;
        }

        /// <summary>
        /// Raised with a folder that came into this one.
        /// </summary>
        public event Action<FolderNodeModel> FolderAdded;

        /// <summary>
        /// Raised with a node that left this one.
        /// </summary>
        public event Action<CatalogNodeModel> ChildRemoved;

        /// <summary>
        /// The folder on disk; null for the root of the catalog's folders.
        /// </summary>
        public string Path { get; }

        protected override void OnChildAdded(CatalogNodeModel child)
        {
            if (child is FolderNodeModel folder)
            {
                FolderAdded?.Invoke(folder);
            }
        }

        protected override void OnChildRemoved(CatalogNodeModel child) => ChildRemoved?.Invoke(child);
    }
}
