/*
 * A recent-import shortcut node that deletes itself from its parent when its model reports
 * removal, with the deletion queued on the dispatcher.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class RecentImportNodeViewModel : ShortcutNodeViewModel
    {
        private readonly IDispatcher _dispatcher;

        public RecentImportNodeViewModel(RecentImportNodeModel recentImportModel, NodeViewModel parent,
            IDispatcher dispatcher)
            : base(recentImportModel, parent, dispatcher)
        {
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            recentImportModel.RecentImportNodeRemoved += OnNodeRemoved;
        }

        /// <summary>
        /// Deletion is handed entirely to the parent, which receives this node.
        /// </summary>
        protected override void Delete()
        {
            Parent.DeleteChildNode(this);
        }

        private void OnNodeRemoved()
        {
            // Queuing Delete puts the parent's change to its children on the dispatcher rather
            // than inside the event handler.
            _dispatcher.InvokeAsync(Delete);
        }
    }
}
