/*
 * Builds a tree node for a catalog model and, recursively, one node of the same kind for each
 * descendant model, then keeps that tree in step with the model. Child-addition and removal events
 * from the model are queued on the dispatcher, so children are attached and this node is detached
 * there rather than inside the event. Siblings are ordered by the by-id ascending comparer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Core.EventArgs;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Library.NodeComparators;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class CalendarNodeViewModel : NodeViewModel
    {
        /// <summary>
        /// Used both to queue model events and passed unchanged to every child node this one
        /// creates.
        /// </summary>
        private readonly IDispatcher _dispatcher;

        public CalendarNodeViewModel(CatalogNodeModel smartFilterModel, NodeViewModel parent, IDispatcher dispatcher)
            : base(smartFilterModel, parent)
        {
            // Throws at construction when no dispatcher is given, since every later model event
            // goes through it.
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            Model.NodeRemoved += ModelOnNodeRemoved;
            Model.ChildrenAdded += ModelOnChildrenAdded;
        }

        protected override IComparer<NodeViewModel> GetComparer()
        {
            return new CatalogNodeByIdAscendingComparer();
        }

        private void ModelOnChildrenAdded(IEnumerable<CatalogNodeModel> nodeModels)
        {
            _dispatcher.InvokeAsync(() => AddChildren(nodeModels));
        }

        private void ModelOnNodeRemoved(NodeRemovedArgs args)
        {
            // Detaching from the parent is queued, while the unsubscribe below runs at once, so no
            // further model events reach this node after the removal notice, even before the
            // parent drops it.
            _dispatcher.InvokeAsync(
                () => Parent.RemoveChild(this, args.RefreshImagesCount));
            UnsubscribeModelEvents();
        }

        protected override void UnsubscribeModelEvents()
        {
            base.UnsubscribeModelEvents();
            Model.NodeRemoved -= ModelOnNodeRemoved;
            Model.ChildrenAdded -= ModelOnChildrenAdded;
        }

        public override bool IsSelectable => true;

        public override bool CanCreateCollection => false;

        protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems()
        {
            return null;
        }

        internal override void PopulateWithChildNodes(NodeViewModel parentNode)
        {
        }
        
        protected override bool CanItemsDroppedCommandExecute(IDataObject data)
        {
            return false;
        }

        protected override void ItemsDroppedCommandExecute(IDataObject data)
        {
        }

        /// <summary>
        /// Depth-first: each child node is filled with its own descendants before it is attached
        /// here, so a child appears with its whole subtree already built; an empty sequence adds
        /// nothing.
        /// </summary>
        public void AddChildren(IEnumerable<CatalogNodeModel> models)
        {
            foreach (CatalogNodeModel child in models)
            {
                var viewModel = new CalendarNodeViewModel(child, this, _dispatcher);
                viewModel.AddChildren(viewModel.Model.Children.GetSafeCopy());
                AddChild(viewModel);
            }
        }
    }
}
