using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Library.NodeComparators;
using FenteNo.DAM.Library.ViewModels.Shortcuts;

namespace FenteNo.DAM.Library.ViewModels.Root;

/// <summary>
/// The top of the shortcuts: its children are the built-in shortcuts and those the user pinned,
/// in their shortcut order. Pinned shortcuts come and go as the catalog's do.
/// </summary>
public class RootFavoritesNodeViewModel : ShortcutNodeViewModel
{
    public RootFavoritesNodeViewModel(SmartFilterNodeModel model, NodeViewModel parent, IDispatcher dispatcher)
        : base(model, parent, dispatcher)
    {
        AddUserShortcuts(model.Children.GetSafeCopy());
        model.ChildrenAdded += OnChildrenAdded;
    }

    public override bool IsRoot => true;

    protected override IComparer<NodeViewModel> GetComparer() => new NodeByOrderComparer();

    private void OnChildrenAdded(IEnumerable<CatalogNodeModel> children)
    {
        Dispatcher.InvokeAsync(() => AddUserShortcuts(children));
    }

    private void AddUserShortcuts(IEnumerable<CatalogNodeModel> children)
    {
        foreach (UserShortcutNodeModel shortcut in children.OfType<UserShortcutNodeModel>())
        {
            var viewModel = new UserShortcutNodeViewModel(shortcut, this, Dispatcher);
            shortcut.NodeRemoved += _ => Dispatcher.InvokeAsync(() => RemoveChild(viewModel, false));
            AddChild(viewModel, false);
        }
    }
}
