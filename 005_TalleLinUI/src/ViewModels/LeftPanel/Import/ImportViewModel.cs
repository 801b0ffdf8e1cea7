/*
 * Builds the two-entry import menu, Add Folder and Add Image, each with a translated label, an
 * icon and an automation id. Both entries run commands that forward to the DAM files commands from
 * the mediator container. The projects-view variant is chosen when the view model was created for
 * the projects view. Init fetches the container before building the menu, and the container has to
 * be in place before either command runs.
 */
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using FenteNo.DAM.Core.Mediators;
using System.Collections.ObjectModel;

namespace TalleLin.UI.ViewModels.LeftPanel.Import
{
    public class ImportViewModel : ObservableItem
    {
        #region Fields

        private const string AddFolderAutomationID = "toolbar_button_add_folder";
        private const string EditImageAutomationID = "toolbar_button_edit_image";

        private const string AddRefFolderImagePath =
            "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/add_folder_img@2x.png";

        private const string AddPhotoImagePath =
            "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/add_image_img@2x.png";
        
        /// <summary>
        /// Fetched once in Init from the CommandMediatorContainer singleton; both command handlers
        /// dereference it.
        /// </summary>
        private IDAMCommandMediatorContainer _container;
        private ObservableCollection<ImportMenuItem> _menuItemsCollection;
        private ImportMenuItem _editSingleImageMenuItem;
        private ImportMenuItem _addRefFolderMenuItem;
        private DelegateCommand _addReferencedFolderCommand;
        private DelegateCommand _openImagesCommand;

        /// <summary>
        /// Translated once per instance, when the field initializers run before the constructor
        /// body.
        /// </summary>
        private readonly string _addFolderText = "Add Folder".Translate();
        private readonly string _editImageText = "Add Image".Translate();

        #endregion

        #region Properties

        /// <summary>
        /// Set once in the constructor; decides which pair of DAM commands the menu entries invoke.
        /// </summary>
        public bool IsProjectsView { get; }

        public ObservableCollection<ImportMenuItem> ImportMenuItemsCollection
        {
            get => _menuItemsCollection;
            set => SetProperty(ref _menuItemsCollection, value);
        }

        /// <summary>
        /// Created on first access and then reused, so the menu item and any binding share one
        /// command instance.
        /// </summary>
        public DelegateCommand AddReferencedFolderCommand => _addReferencedFolderCommand ??=
            new DelegateCommand(OnAddReferencedFolderExecuted);
        
        public DelegateCommand OpenImagesCommand => _openImagesCommand ??=
            new DelegateCommand(OpenImagesExecuted);

        #endregion

        #region Initialization

        public ImportViewModel(bool isProjectView)
        {
            IsProjectsView = isProjectView;
            Init();
        }
        #endregion

        #region Private methods

        private void Init() 
        {
            _container = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            InitMenuCollection();
        }

        private void OnAddReferencedFolderExecuted()
        {
            // For example, in the projects view Add Folder runs
            // OpenImagesFromFolderInProjectsView; elsewhere it runs OpenImagesFromFolder.
            if (IsProjectsView)
            {
                _container.DamFilesCommands.OpenImagesFromFolderInProjectsView.Execute();
            }
            else
            {
                _container.DamFilesCommands.OpenImagesFromFolder.Execute();
            }
        }
        
        private void OpenImagesExecuted()
        {
            if (IsProjectsView)
            {
                _container.DamFilesCommands.OpenImagesInProjectsView.Execute();
            }
            else
            {
                _container.DamFilesCommands.OpenImages.Execute();
            }
        }

        private void InitMenuCollection()
        {
            ImportMenuItemsCollection = new ObservableCollection<ImportMenuItem>();

            // The null checks keep the same item instances across repeated calls, while the
            // collection itself is replaced each time, so it always ends with exactly these two
            // items.
            if (_addRefFolderMenuItem is null)
            {
                _addRefFolderMenuItem = new ImportMenuItem(_addFolderText, AddReferencedFolderCommand,
                    AddRefFolderImagePath, AddFolderAutomationID);
            }

            if (_editSingleImageMenuItem is null)
            {
                _editSingleImageMenuItem = new ImportMenuItem(_editImageText, OpenImagesCommand,
                    AddPhotoImagePath, EditImageAutomationID);
            }

            // The folder entry is added first and the image entry second.
            ImportMenuItemsCollection.Add(_addRefFolderMenuItem);
            ImportMenuItemsCollection.Add(_editSingleImageMenuItem);
        }
        #endregion
    }
}
