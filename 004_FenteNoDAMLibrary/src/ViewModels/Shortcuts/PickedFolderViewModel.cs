/*
 * A shortcut node that is hidden while empty and refreshes its visibility binding along with its
 * image count.
 */
using Common.Infrastructure.ApplicationEnvironment;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class PickedFolderViewModel : ShortcutNodeViewModel
    {
        public override bool HideIfEmpty => true;

        public PickedFolderViewModel(SmartFilterNodeModel smartFilterModel, NodeViewModel parent, IDispatcher dispatcher)
            : base(smartFilterModel, parent, dispatcher)
        {
        }
        
        /// <summary>
        /// IsVisible is raised after the base refresh so the view re-reads it with the updated
        /// count.
        /// </summary>
        protected override void RefreshImagesCount()
        {
            base.RefreshImagesCount();
            RaisePropertyChanged(nameof(IsVisible));
        }
    }
}
