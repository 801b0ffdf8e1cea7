/*
 * Backs the image menu. Its commands (rating, color, flag, rotate, flip, adjustment copy, paste,
 * sync and reset, removal, trash and go-to) are thin DelegateCommand wrappers over command-manager
 * entries taken from the base class's mediator containers. Init creates the attribute collection
 * factory, subscribes to adjustment-copied and navigation events, and then stores the command
 * managers; every command property dereferences those managers, so none can be read before that
 * step. The rating, color, flag and go-to submenus are rebuilt on each read.
 * RaiseCommandsCanExecute recomputes the visibility flags from the current node and plugin mode,
 * then asks each command to refresh.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.TopMenu.Factories;
using Unity;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.CommandManagers;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Interfaces;

namespace FenteNo.DAM.TopMenu.ViewModels 
{
    public class ImageMenuViewModel : MenuViewModelBase 
    {
        /// <summary>
        /// Builds the rating, color and flag submenu items and wires each one to the matching Set
        /// command passed in.
        /// </summary>
        private AttributeCollectionFactory _attributeCollectionFactory;
        /// <summary>
        /// These four managers are assigned in InitCommands; the command properties read them, so
        /// they are null until that call.
        /// </summary>
        private AttributesCommandManager _attributesCommands;
        private ImageCommandManager _commonImageCommands;
        private GalleryCommandManager _galleryCommands;
        private NodeCommandManager _nodeCommands;

        private bool _isMoveToTrashVisible;
        private bool _isPutBackVisible;
        private bool _isRemoveFromQuickEditsVisible;
        private bool _isRemoveFromAlbumVisible;

        [Dependency]
        public INodeManager NodeManager { get; init; }

        public ImageMenuViewModel(ProjectsStorage projectsStorage) : base(projectsStorage) 
        {
            Init();
        }

        #region Properties

        public ObservableCollection<FrameworkElement> RatingCollection 
        {
            // A new collection, filled with new items from the factory, is built on every read and
            // wired to the SetRatingCommand obtained at that moment.
            get { return new ObservableCollection<FrameworkElement>(_attributeCollectionFactory.GetRatingCollection(SetRatingCommand)); }
        }

        public ObservableCollection<MenuItem> ColorsCollection 
        {
            get { return new ObservableCollection<MenuItem>(_attributeCollectionFactory.GetColorCollection(SetColorCommand)); }
        }

        public ObservableCollection<MenuItem> FlagCollection 
        {
            get { return new ObservableCollection<MenuItem>(_attributeCollectionFactory.GetFlagCollection(SetFlagCommand)); }
        }

        public ObservableCollection<MenuItem> GoToCollection
        {
            get { return new ObservableCollection<MenuItem>(GetGoToCollection()); }
        }

        public bool IsMoveToTrashVisible
        {
            get => _isMoveToTrashVisible;
            set
            {
                // The equality guard raises PropertyChanged only on a real change, so repeated
                // refreshes that produce the same result cause no rebinding; the other visibility
                // setters follow the same pattern.
                if (_isMoveToTrashVisible == value)
                    return;
                _isMoveToTrashVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsPutBackVisible
        {
            get => _isPutBackVisible;
            set
            {
                if (_isPutBackVisible == value)
                    return;
                _isPutBackVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsRemoveFromQuickEditsVisible
        {
            get => _isRemoveFromQuickEditsVisible;
            set
            {
                if (_isRemoveFromQuickEditsVisible == value)
                    return;
                _isRemoveFromQuickEditsVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsRemoveFromAlbumVisible
        {
            get => _isRemoveFromAlbumVisible;
            set
            {
                if (_isRemoveFromAlbumVisible == value)
                    return;
                _isRemoveFromAlbumVisible = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command property calls ToDelegateCommand on its manager entry every time it is
        /// read.
        /// </summary>
        public DelegateCommand<ImageColorType?> SetColorCommand => _attributesCommands.SetColor.ToDelegateCommand();

        public DelegateCommand<int?> SetRatingCommand => _attributesCommands.SetRating.ToDelegateCommand();

        public DelegateCommand<ImageFlagType?> SetFlagCommand => _attributesCommands.SetFlag.ToDelegateCommand();

        public DelegateCommand RotateCW => _commonImageCommands.RotateRight.ToDelegateCommand();

        public DelegateCommand RotateCCW => _commonImageCommands.RotateLeft.ToDelegateCommand();

        public DelegateCommand FlipVertical => _commonImageCommands.FlipVertical.ToDelegateCommand();

        public DelegateCommand FlipHorizontal => _commonImageCommands.FlipHorizontal.ToDelegateCommand();

        public DelegateCommand CopyAdjustmentCommand => _galleryCommands.CopyAdjustment.ToDelegateCommand();

        public DelegateCommand PasteAdjustmentCommand => _galleryCommands.PasteAdjustment.ToDelegateCommand();

        public DelegateCommand SyncAdjustmentCommand => _galleryCommands.SyncAdjustment.ToDelegateCommand();

        public DelegateCommand ResetAdjustmentCommand => _galleryCommands.ResetAdjustment.ToDelegateCommand();

        /// <summary>
        /// RemoveFromProjectCommand and RemoveFromQuickEditsCommand wrap the same RemoveImage
        /// entry; IsRemoveFromQuickEditsVisible decides whether the quick-edits variant is shown.
        /// </summary>
        public DelegateCommand RemoveFromProjectCommand => _nodeCommands.RemoveImage.ToDelegateCommand();

        public DelegateCommand RecoverFromTrashCommand => _attributesCommands.RecoverFromTrash.ToDelegateCommand();

        public DelegateCommand DeleteForeverCommand => _attributesCommands.DeleteFromTrash.ToDelegateCommand();

        public DelegateCommand RemoveFromQuickEditsCommand => _nodeCommands.RemoveImage.ToDelegateCommand();

        /// <summary>
        /// The only removal command that takes a parameter: the images to remove from the
        /// collection.
        /// </summary>
        public DelegateCommand<IEnumerable<IDAMImageModel>> DeleteFromAlbumCommand => _nodeCommands.RemoveFromCollection.ToDelegateCommand();

        public DelegateCommand ShowInExplorerCommand => _attributesCommands.ShowInExplorer.ToDelegateCommand();

        public DelegateCommand GoToThisFolderCommand => _nodeCommands.GoToFolder.ToDelegateCommand();

        public DelegateCommand GoToDayNodeCommand => _nodeCommands.GoToDayNode.ToDelegateCommand();

        #endregion

        #region Overrirden

        protected override void RaiseCommandsCanExecute() 
        {
            // If NodeManager is null, ?. leaves node null, and a null node fails the pattern
            // below, so IsPutBackVisible becomes false.
            CatalogNodeModel node = NodeManager?.CurrentNode;

            // Visible exactly when the RemoveImage entry reports that it can run.
            IsRemoveFromQuickEditsVisible = _nodeCommands.RemoveImage.CanExecute();

            // True only when the current node is a SmartFilterNodeModel whose IsTrash is true.
            IsPutBackVisible = node is SmartFilterNodeModel { IsTrash: true };

            // Must follow the IsPutBackVisible assignment because it reads that value. Example: a
            // trash node outside plugin mode gives put-back true and move-to-trash false; a
            // non-trash node outside plugin mode gives the reverse; in plugin mode move-to-trash
            // is hidden whatever the node.
            IsMoveToTrashVisible = !IsPluginMode && !IsPutBackVisible;

            // Each of these lines reads the command property again, so it notifies the object that
            // ToDelegateCommand returns on this read.
            FlipHorizontal.RaiseCanExecuteChanged();
            FlipVertical.RaiseCanExecuteChanged();
            RotateCCW.RaiseCanExecuteChanged();
            RotateCW.RaiseCanExecuteChanged();

            SetFlagCommand.RaiseCanExecuteChanged();
            CopyAdjustmentCommand.RaiseCanExecuteChanged();
            SyncAdjustmentCommand.RaiseCanExecuteChanged();
            ResetAdjustmentCommand.RaiseCanExecuteChanged();
            PasteAdjustmentCommand.RaiseCanExecuteChanged();

            RemoveFromQuickEditsCommand.RaiseCanExecuteChanged();
            RemoveFromProjectCommand.RaiseCanExecuteChanged();
            DeleteForeverCommand.RaiseCanExecuteChanged();
            RecoverFromTrashCommand.RaiseCanExecuteChanged();
            ShowInExplorerCommand.RaiseCanExecuteChanged();
            DeleteFromAlbumCommand.RaiseCanExecuteChanged();
            GoToThisFolderCommand.RaiseCanExecuteChanged();
            GoToDayNodeCommand.RaiseCanExecuteChanged();
        }

        #endregion

        private void Init() 
        {
            _attributeCollectionFactory = new AttributeCollectionFactory();

            // The copied state only affects pasting, so OnAdjustmentCopiedStateChanged refreshes
            // just PasteAdjustmentCommand.
            EventAggregator.GetEvent<AdjustmentCopiedStateChanged>().Subscribe(OnAdjustmentCopiedStateChanged);

            // Prism runs this handler on the UI thread, and because keepSubscriberReferenceAlive
            // is false it holds only a weak reference, so the subscription alone does not keep
            // this view model alive.
            EventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);
            // Runs last in Init; the command properties cannot be used before this call.
            InitCommands();
        }

        private IEnumerable<MenuItem> GetGoToCollection()
        {
            // New MenuItem objects are created on each call, so two reads never share an item; the
            // same-date entry comes first, then the folder entry.
            List<MenuItem> items = new List<MenuItem>
            {
                new MenuItem
                {
                    Header = "Images from the Same Date".Translate(),
                    Command = GoToDayNodeCommand
                },

                new MenuItem
                {
                    Header = "Go to Folder".Translate(),
                    Command = GoToThisFolderCommand
                }
            };
           
            return items;
        }
        
        private void InitCommands() 
        {
            _attributesCommands = _damMediatorContainer.AttributesCommands;
            _commonImageCommands = _commonMediatorContainer.ImageCommands;
            _galleryCommands = _damMediatorContainer.GalleryCommands;
            _nodeCommands = _damMediatorContainer.NodeCommands;
        }

        private void OnAdjustmentCopiedStateChanged() => PasteAdjustmentCommand.RaiseCanExecuteChanged();

        private void OnNavigationToModule(NavigationToViewEnum navigationToViewMode)
        {
            base.OnNavigationToModule(navigationToViewMode);

            // Runs after the base handling. Example: navigating to LrUpload sets false even when
            // ImageMenuEnable is true; any other module copies ImageMenuEnable.
            IsInProjectsImageMenuItemsEnabled = (navigationToViewMode != NavigationToViewEnum.LrUpload) && ImageMenuEnable;
        }
    }
}
