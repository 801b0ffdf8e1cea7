/*
 * Builds one recent-edits category node for each smart-filter child of its model. Each category is
 * seeded with the model's current images and wired to that model's later image additions.
 */
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class RecentEditsFolderViewModel : ShortcutNodeViewModel
    {
        private readonly SmartFilterNodeModel _smartFilterModel;

        public RecentEditsFolderViewModel(SmartFilterNodeModel smartFilterModel, NodeViewModel parent,
            IDispatcher dispatcher)
            : base(smartFilterModel, parent, dispatcher)
        {
            // Assigned before Init, because PopulateWithChildNodes passes it to every category
            // node.
            _smartFilterModel = smartFilterModel;
            Init();
        }

        private void Init()
        {
            PopulateWithChildNodes(this);
        }

        internal override void PopulateWithChildNodes(NodeViewModel parentNode)
        {
            foreach (SmartFilterNodeModel child in parentNode.Model.Children.OfType<SmartFilterNodeModel>())
            {
                var recentViewModel = new RecentEditNodeViewModel(_smartFilterModel, child, parentNode,
                    Dispatcher);
                // Seeded before being attached, so the category starts with the images already
                // present.
                recentViewModel.GetImagesForNode(parentNode.Model.Images);
                AddChild(recentViewModel);
            }
        }
    }
}
