/*
 * Lists the model's recent-import children as recent-import nodes, ordered by the by-id descending
 * comparer. The constructor subscribes to child additions and then builds nodes for the children
 * already present. Later additions are queued on the dispatcher and pass through the same type
 * filter.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Library.NodeComparators;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class RecentAddedFolderViewModel : ShortcutNodeViewModel
    {
        private readonly IDispatcher _dispatcher;

        public RecentAddedFolderViewModel(SmartFilterNodeModel smartFilterModel, NodeViewModel parent,
            IDispatcher dispatcher)
            : base(smartFilterModel, parent, dispatcher)
        {
            // Set before Init, which creates child nodes that need the dispatcher.
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            Init(smartFilterModel);
        }

        private void Init(SmartFilterNodeModel smartFilterModel)
        {
            smartFilterModel.ChildrenAdded += OnChildrenAdded;
            PopulateWithChildNodes(this);
        }

        internal override void PopulateWithChildNodes(NodeViewModel parentNode)
        {
            // The new nodes name parentNode as their parent, but AddChild attaches them to this
            // node's children.
            AddChildViewModels(parentNode.Model.Children, parentNode);
        }

        protected override IComparer<NodeViewModel> GetComparer()
        {
            return new CatalogNodeByIdDescendingComparer();
        }

        private void OnChildrenAdded(IEnumerable<CatalogNodeModel> newChildren)
        {
            _dispatcher.InvokeAsync(() => AddChildViewModels(newChildren, this));
        }

        private void AddChildViewModels(IEnumerable<CatalogNodeModel> newChildren, NodeViewModel parentNode)
        {
            // Children of any other model type are skipped, so a mixed sequence adds only the
            // recent-import entries and an empty one adds nothing.
            foreach (RecentImportNodeModel recentImportModel in newChildren.OfType<RecentImportNodeModel>())
            {
                var newChild = new RecentImportNodeViewModel(recentImportModel, parentNode, _dispatcher);
                AddChild(newChild);
            }
        }
    }
}
