/*
 * A shortcut node that shows its model's children as calendar nodes, each carrying its full
 * subtree, ordered by the by-id descending comparer. Existing children are built in the
 * constructor, and later additions are queued on the dispatcher. A removal notice only stops
 * listening to the model.
 */
using System.Collections.Generic;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using FenteNo.DAM.Core.EventArgs;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Library.NodeComparators;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class OnThisDayViewModel : ShortcutNodeViewModel
    {
        private readonly IDispatcher _dispatcher;

        public override bool HideIfEmpty => true;

        public OnThisDayViewModel(SmartFilterNodeModel smartFilterModel, NodeViewModel parent, IDispatcher dispatcher)
            : base(smartFilterModel, parent, dispatcher)
        {
            // Assigned before Init, because Init builds child nodes that receive this dispatcher.
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            Init(smartFilterModel);
        }

        private void Init(CatalogNodeModel model)
        {
            AddChildViewModels(Model.Children);
            model.ChildrenAdded += ModelOnChildrenAdded;
            model.NodeRemoved += ModelOnNodeRemoved;
        }

        protected override IComparer<NodeViewModel> GetComparer()
        {
            return new CatalogNodeByIdDescendingComparer();
        }

        private void AddChildViewModels(IEnumerable<CatalogNodeModel> catalogNodeModels)
        {
            foreach (CatalogNodeModel child in catalogNodeModels)
            {
                var viewModel = new CalendarNodeViewModel(child, this, _dispatcher);
                // Unlike CalendarNodeViewModel.AddChildren, the child is attached first and filled
                // with its descendants afterwards.
                AddChild(viewModel, true);
                viewModel.AddChildren(viewModel.Model.Children.GetSafeCopy());
            }
        }

        /// <summary>
        /// Only detaches the handlers; the node stays in its parent and keeps its children.
        /// </summary>
        private void ModelOnNodeRemoved(NodeRemovedArgs args)
        {
            Model.ChildrenAdded -= ModelOnChildrenAdded;
            Model.NodeRemoved -= ModelOnNodeRemoved;
        }

        private void ModelOnChildrenAdded(IEnumerable<CatalogNodeModel> nodeModels)
        {
            _dispatcher.InvokeAsync(() => AddChildViewModels(nodeModels));
        }
        
        /// <summary>
        /// Raises IsVisible after the base refresh, since HideIfEmpty is true here.
        /// </summary>
        protected override void RefreshImagesCount()
        {
            base.RefreshImagesCount();
            RaisePropertyChanged(nameof(IsVisible));
        }
    }
}
