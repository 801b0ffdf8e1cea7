using System.Collections.Generic;
using FenteNo.DAM.Library.ViewModels;

namespace FenteNo.DAM.Library.NodeComparators;

/// <summary>
/// Orders nodes by their model's id, lowest first: for calendar periods, the oldest first.
/// </summary>
public class CatalogNodeByIdAscendingComparer : IComparer<NodeViewModel>
{
    public int Compare(NodeViewModel x, NodeViewModel y) => (x?.Id ?? long.MinValue).CompareTo(y?.Id ?? long.MinValue);
}
