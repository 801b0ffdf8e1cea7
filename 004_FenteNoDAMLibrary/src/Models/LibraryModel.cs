using System;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Library.Events;
using FenteNo.DAM.Library.ViewModels;
using Prism.Events;

namespace FenteNo.DAM.Library.Models;

/// <summary>
/// The library's link to the catalog's nodes: it hands out the shortcuts' models, selects the
/// node the user picked, and tells which node of the tree is selected now.
/// </summary>
public class LibraryModel
{
    private readonly INodeManager _nodeManager;

    public LibraryModel(INodeManager nodeManager, IEventAggregator eventAggregator)
    {
        _nodeManager = nodeManager;
        eventAggregator.GetEvent<SelectedFolderViewModelChanged>().Subscribe(OnSelectedFolderViewModelChanged, ThreadOption.PublisherThread, true);
    }

    public event Action<NodeViewModel> SelectedNodeChanged;

    public SmartFilterNodeModel CreateSmartFilterModel(DefaultSmartFiltersEnum type) => _nodeManager.GetSmartFilter(type);

    public void SetSelectedNode(CatalogNodeModel nodeModel) => _nodeManager.SelectNode(nodeModel);

    private void OnSelectedFolderViewModelChanged(NodeViewModel nodeViewModel) => SelectedNodeChanged?.Invoke(nodeViewModel);
}
