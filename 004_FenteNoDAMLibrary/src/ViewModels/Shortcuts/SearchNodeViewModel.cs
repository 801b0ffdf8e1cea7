/*
 * A search-query shortcut node that is hidden while empty and offers no context menu.
 */
using System.Collections.ObjectModel;
using Common.Infrastructure.ApplicationEnvironment;
using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class SearchNodeViewModel : ShortcutNodeViewModel
    {
        public override bool HideIfEmpty => true;

        public SearchNodeViewModel(SmartFilterNodeModel searchQueryNodeModel, NodeViewModel parent, IDispatcher dispatcher)
            : base(searchQueryNodeModel, parent, dispatcher)
        {
        }
        
        /// <summary>
        /// Returning null replaces the base hide menu, so this node has no context menu even when
        /// it can be hidden.
        /// </summary>
        protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems()
        {
            return null;
        }
    }
}
