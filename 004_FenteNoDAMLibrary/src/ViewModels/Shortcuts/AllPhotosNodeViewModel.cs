/*
 * Shortcut node whose children are calendar node view models built from its smart-filter model's
 * children, sorted by a descending-id comparer. The constructor adds the current children. Later
 * children are added on the dispatcher when the model raises ChildrenAdded, and both subscriptions
 * are removed once the model raises NodeRemoved. The node has no context menu, and
 * PopulateWithChildNodes does nothing.
 */
using System.Collections.ObjectModel;
using System.Threading;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Core.EventArgs;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Library.NodeComparators;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts;

/// <summary>
/// ViewModel для папки с общим списком всех фотографий
/// </summary>
public class AllPhotosNodeViewModel : ShortcutNodeViewModel
{
    private readonly IDispatcher _dispatcher;

    public AllPhotosNodeViewModel(SmartFilterNodeModel model, NodeViewModel parent, IDispatcher dispatcher) : base(model, parent, dispatcher)
    {
        _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));

        Init(model);
    }

    /// <summary>
    /// Возвращает конкретный компаратор вида модели
    /// </summary>
    protected override IComparer<NodeViewModel> GetComparer() => new CatalogNodeByIdDescendingComparer();

    private void Init(CatalogNodeModel model)
    {
        AddChildViewModels(Model.Children);
        model.ChildrenAdded += ModelOnChildrenAdded;
        model.NodeRemoved += ModelOnNodeRemoved;
    }

    private void ModelOnNodeRemoved(NodeRemovedArgs args)
    {
        Model.ChildrenAdded -= ModelOnChildrenAdded;
        Model.NodeRemoved -= ModelOnNodeRemoved;
    }

    private void ModelOnChildrenAdded(IEnumerable<CatalogNodeModel> nodeModels)
    {
        // The add is posted to the dispatcher without waiting, so this handler returns before the
        // new children exist.
        _dispatcher.InvokeAsync(()=>AddChildViewModels(nodeModels), CancellationToken.None);
    }

    protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems() => null;

    internal override void PopulateWithChildNodes(NodeViewModel parentNode) { }

    private void AddChildViewModels(IEnumerable<CatalogNodeModel> catalogNodeModels)
    {
        foreach (var catalogNodeModel in catalogNodeModels)
        {
            var node = new CalendarNodeViewModel(catalogNodeModel, this, _dispatcher);
            // Children are added without recounting images. Each calendar node then gets its own
            // children from GetSafeCopy of its model's children.
            AddChild(node, false);
            node.AddChildren(node.Model.Children.GetSafeCopy());
        }
    }
}
