using System.Collections.Generic;
using FenteNo.DAM.Library.ViewModels;

namespace FenteNo.DAM.Library.NodeComparators;

/// <summary>
/// Orders nodes by their model's id, highest first: for calendar periods and imports, the
/// newest first.
/// </summary>
public class CatalogNodeByIdDescendingComparer : IComparer<NodeViewModel>
{
    public int Compare(NodeViewModel x, NodeViewModel y) => (y?.Id ?? long.MinValue).CompareTo(x?.Id ?? long.MinValue);
}
