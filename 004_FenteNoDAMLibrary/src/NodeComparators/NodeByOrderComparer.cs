using System.Collections.Generic;
using FenteNo.DAM.Library.ViewModels;

namespace FenteNo.DAM.Library.NodeComparators;

/// <summary>
/// Orders nodes by their place among the shortcuts.
/// </summary>
public class NodeByOrderComparer : IComparer<NodeViewModel>
{
    public int Compare(NodeViewModel x, NodeViewModel y) => (x?.Order ?? float.MinValue).CompareTo(y?.Order ?? float.MinValue);
}
