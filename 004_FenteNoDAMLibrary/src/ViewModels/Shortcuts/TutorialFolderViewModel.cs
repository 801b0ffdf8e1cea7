/*
 * A tutorial shortcut node that is hidden while empty and refreshes its visibility binding along
 * with its image count.
 */
using Common.Infrastructure.ApplicationEnvironment;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class TutorialFolderViewModel : ShortcutNodeViewModel
    {
        public override bool HideIfEmpty => true;

        public TutorialFolderViewModel(SmartFilterNodeModel smartFilterModel, NodeViewModel parent,
            IDispatcher dispatcher)
            : base(smartFilterModel, parent, dispatcher)
        {
        }
        
        /// <summary>
        /// IsVisible is raised after the base refresh so bindings re-read it against the new count.
        /// </summary>
        protected override void RefreshImagesCount()
        {
            base.RefreshImagesCount();
            RaisePropertyChanged(nameof(IsVisible));
        }
    }
}
