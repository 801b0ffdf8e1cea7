using System;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Core.Logics
{
    /// <summary>
    /// Tells which catalog node is shown now.
    /// </summary>
    public class NodeNavigator
    {
        public event Action<CatalogNodeModel> CurrentNodeChanged;

        internal void Navigate(CatalogNodeModel node) => CurrentNodeChanged?.Invoke(node);
    }
}
