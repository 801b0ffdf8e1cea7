/*
 * The constructor takes the shared AttributesCommands and NodeCommands from the command mediator
 * container and binds each command to a lambda or a private method. When a command runs later, it
 * reads the gallery's current selection again through Selected or IsAnySelected. Rating, flag,
 * colour and the trash flag are set on the image models themselves. Moving to the trash, emptying,
 * selecting a node and going to a folder go through the node manager, and removals go through the
 * open catalog; the null-conditional skips a removal when no catalog is open. Of these changes,
 * only the flag one is pushed as an image event.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Mediators;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Carries out the shared attribute and node commands on the catalog: rating, flag and colour
    /// of the selected images (or of one given image), the trash, the lost edits, showing an
    /// image's file, selecting a node, going to the current image's folder or day, and taking an
    /// image out of the catalog.
    /// </summary>
    public class AttributesManager
    {
        private readonly GalleryManager _galleryManager;
        private readonly NodeManager _nodeManager;
        private readonly DBManager _dbManager;
        private readonly ImageModelEventsGroup _imageEvents;

        public AttributesManager(GalleryManager galleryManager, NodeManager nodeManager, DBManager dbManager, IEventMediatorContainer eventMediatorContainer)
        {
            _galleryManager = galleryManager;
            _nodeManager = nodeManager;
            _dbManager = dbManager;
            // The event group is fetched once here; only SetFlag uses it, to push FlagUpdated.
            _imageEvents = eventMediatorContainer.GetEvents<ImageModelEventsGroup>();

            var mediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            AttributesCommandManager attributes = mediator.AttributesCommands;
            // A null rating becomes 0. IsAnySelected counts every selected model, but Selected
            // keeps only DAMImageModel instances, so the command can be enabled while changing no
            // image.
            attributes.SetRating.ActionExecute = rating => ForSelected(image => image.SetRating(rating ?? 0));
            attributes.SetRating.FunctionCanExecute = IsAnySelected;
            // The variants without selection act on the tuple's first item. If that item is not a
            // DAMImageModel, the cast gives null: SetRating is then skipped, and SetFlag skips the
            // null entry but still pushes FlagUpdated.
            attributes.SetRatingWithoutSelection.ActionExecute = args => (args.Item1 as DAMImageModel)?.SetRating(args.Item2);
            attributes.SetFlag.ActionExecute = flag => SetFlag(Selected(), flag ?? ImageFlagType.Unmarked);
            attributes.SetFlag.FunctionCanExecute = IsAnySelected;
            attributes.SetFlagWithoutSelection.ActionExecute = args => SetFlag(new[] { args.Item1 as DAMImageModel }, args.Item2);
            attributes.SetColor.ActionExecute = color => ForSelected(image => image.SetColor(color ?? ImageColorType.Uncolored));
            attributes.SetColor.FunctionCanExecute = IsAnySelected;
            attributes.MoveToTrash.ActionExecute = () => _nodeManager.MoveToTrash(Selected());
            attributes.MoveToTrash.FunctionCanExecute = IsAnySelected;
            attributes.RecoverFromTrash.ActionExecute = () => ForSelected(image => image.SetIsInTrash(false));
            attributes.RecoverFromTrash.FunctionCanExecute = IsAnySelected;
            // Only selected images already in the trash are removed; the rest of the selection is
            // left alone.
            attributes.DeleteFromTrash.ActionExecute = () => _dbManager.Catalog?.RemoveImages(Selected().Where(image => image.IsInTrash));
            attributes.DeleteFromTrash.FunctionCanExecute = IsAnySelected;
            attributes.EmptyTrash.ActionExecute = _nodeManager.EmptyTrash;
            attributes.EmptyLostEdits.ActionExecute = _nodeManager.EmptyLostEdits;
            // Only selected images marked as lost are removed here.
            attributes.DeleteFromLostEdits.ActionExecute = () => _dbManager.Catalog?.RemoveImages(Selected().Where(image => image.IsLost));
            attributes.DeleteFromLostEdits.FunctionCanExecute = IsAnySelected;
            attributes.ShowInExplorer.ActionExecute = ShowInExplorer;
            attributes.ShowInExplorer.FunctionCanExecute = () => _galleryManager.CurrentSelectedModel?.GetIsPathAccessible() == true;

            NodeCommandManager nodes = mediator.NodeCommands;
            nodes.SelectNode.ActionExecute = _nodeManager.SelectNode;
            // Unlike the trash and lost-edits deletes, this removes every selected DAMImageModel
            // whatever its state.
            nodes.RemoveImage.ActionExecute = () => _dbManager.Catalog?.RemoveImages(Selected());
            nodes.RemoveImage.FunctionCanExecute = IsAnySelected;
            // GoToFolder starts its search from the folders' root, and GoToDayNode from the All
            // Photos smart filter. If the search finds nothing, null is passed to SelectNode.
            nodes.GoToFolder.ActionExecute = () => _nodeManager.SelectNode(FindDeepestNodeWithCurrentImage(_nodeManager.RootFolder));
            nodes.GoToFolder.FunctionCanExecute = () => _galleryManager.CurrentSelectedModel != null;
            nodes.GoToDayNode.ActionExecute = () => _nodeManager.SelectNode(FindDeepestNodeWithCurrentImage(_nodeManager.GetSmartFilter(DefaultSmartFiltersEnum.AllPhotos)));
            nodes.GoToDayNode.FunctionCanExecute = () => _galleryManager.CurrentSelectedModel != null;
        }

        /// <summary>
        /// The lowest node below the root that holds the current image: its own folder under the
        /// folders' root, its day under All Photos; null when the root does not hold it.
        /// </summary>
        private CatalogNodeModel FindDeepestNodeWithCurrentImage(CatalogNodeModel root)
        {
            IDAMImageModel image = _galleryManager.CurrentSelectedModel;
            CatalogNodeModel found = null;
            // Each step goes down one level, into the first child whose Images contain the image,
            // and the walk stops when no child holds it. For example, if root → A → B each hold
            // the image and B has no child holding it, the steps are root, A, B and found ends as
            // B. When two siblings hold it, the earlier one wins.
            for (CatalogNodeModel node = root; node != null && image != null; node = node.Children.FirstOrDefault(child => child.Images.Contains(image)))
            {
                found = node.Images.Contains(image) ? node : found;
            }

            return found;
        }

        /// <summary>
        /// ToList makes a new list on each call, so ForSelected enumerates a copy rather than the
        /// gallery's own collection.
        /// </summary>
        private List<DAMImageModel> Selected() => _galleryManager.GetSelectedImageModels().OfType<DAMImageModel>().ToList();

        private bool IsAnySelected() => _galleryManager.GetSelectedImageModels().Count > 0;

        private void ForSelected(System.Action<DAMImageModel> change)
        {
            foreach (DAMImageModel image in Selected())
            {
                change(image);
            }
        }

        private void SetFlag(IEnumerable<DAMImageModel> images, ImageFlagType flag)
        {
            foreach (DAMImageModel image in images.Where(image => image != null))
            {
                image.SetFlag(flag);
            }

            // FlagUpdated is pushed once per call, after all images, even when every entry was
            // null.
            _imageEvents.FlagUpdated.Push(flag);
        }

        /// <summary>
        /// Opens the folder of the current image with its file selected.
        /// </summary>
        private void ShowInExplorer()
        {
            string path = _galleryManager.CurrentSelectedModel?.GetImagePath();
            if (path != null)
            {
                // The "/select," switch makes Explorer open the file's folder with the file
                // highlighted; the quotes keep paths with spaces whole.
                Process.Start(new ProcessStartInfo("explorer.exe", $"/select,\"{path}\"") { UseShellExecute = true });
            }
        }
    }
}
