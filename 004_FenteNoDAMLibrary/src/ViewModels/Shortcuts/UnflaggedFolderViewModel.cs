/*
 * A shortcut node for a smart filter model that keeps the base shortcut behaviour unchanged,
 * including hide menu and shortcut drop.
 */
using Common.Infrastructure.ApplicationEnvironment;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class UnflaggedFolderViewModel : ShortcutNodeViewModel
    {
        public UnflaggedFolderViewModel(SmartFilterNodeModel smartFilterModel, NodeViewModel parent,
            IDispatcher dispatcher)
            : base(smartFilterModel, parent, dispatcher)
        {
        }
    }
}
