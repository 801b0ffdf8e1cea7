/*
 * A shortcut node that hides itself when empty and re-announces its visibility whenever its image
 * count is refreshed.
 */
using Common.Infrastructure.ApplicationEnvironment;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class LostEditsViewModel : ShortcutNodeViewModel
    {
        public override bool HideIfEmpty => true;

        public LostEditsViewModel(SmartFilterNodeModel model, NodeViewModel parent, IDispatcher dispatcher)
            : base(model, parent, dispatcher)
        {
        }
        
        /// <summary>
        /// Visibility is raised after the base refresh, so bindings read it against the new count.
        /// </summary>
        protected override void RefreshImagesCount()
        {
            base.RefreshImagesCount();
            RaisePropertyChanged(nameof(IsVisible));
        }
    }
}
