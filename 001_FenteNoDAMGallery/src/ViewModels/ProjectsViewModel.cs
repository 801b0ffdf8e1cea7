/*
 * Drives the projects screen: a sorted list of ProjectViewModel tiles headed by an
 * AddProjectViewModel entry, together with the select, rename, delete and create actions. On the
 * first navigation it builds the list from ProjectsStorage and subscribes to ProjectAdded; later
 * navigations only refresh the existing tiles. The constructor attaches its create, select and
 * delete handlers to the shared projects command mediator, so mediator commands run the same logic
 * as this class's own commands. A rename goes through the tile's inline edit handshake and then
 * ProjectsStorage. A delete asks for confirmation, closes the catalog if it is the open one,
 * removes the tiles, and then calls ProjectsStorage.DeleteProject on a background task.
 */
using Common.Core.Interfaces;
using Common.Infrastructure;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI.DataModels;
using Prism.Commands;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Infrastructure.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenteNo.DAM.Core.Interfaces.Managers;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Dialogs;

namespace FenteNo.DAM.Gallery.ViewModels
{
    public class ProjectsViewModel : ObservableItem, INavigateAware
    {
        /// <summary>
        /// Untranslated keys; Translate() is applied when the menu items and the dialog buttons are
        /// built.
        /// </summary>
        private const string RenameMenuTitle = "Rename";
        private const string DeleteMenuTitle = "Delete";

        private readonly NavigationProjectsManager _navigationProjectsManager;
        private readonly INodeManager _nodeManager;
        private readonly IImageImportingManager _imageImportingManager;
        private readonly IDAMCatalogPathsProvider _catalogPathsProvider;
        private readonly CatalogOperationsManager _catalogOperationsManager;
        private readonly ICacheManager _cacheManager;
        private readonly ProjectsStorage _projectsStorage;
        private readonly IDialogCreator _dialogCreator;
        /// <summary>
        /// Built once in the constructor and reused for every context menu opening; its items bind
        /// to RenameCommand and DeleteCommand.
        /// </summary>
        private readonly ObservableCollection<Common.UI.Interfaces.MenuItems.ICommonMenuItem> _contextMenuItems;
        /// <summary>
        /// Ordering given to the SortedObservableCollection created in OnNavigateTo.
        /// </summary>
        private readonly ProjectsComparer _projectsComparer;

        private ProjectViewModel _projectSelected;
        private SortedObservableCollection<ProjectViewModel> _projects;

        private DelegateCommand _selectProjectCommand;
        private DelegateCommand _renameCommand;
        private DelegateCommand _deleteCommand;
        private DelegateCommand _contextMenuOpeningCommand;
        private DelegateCommand<MouseButtonEventArgs> _onDoubleClickRenameProjectCommand;

        public SortedObservableCollection<ProjectViewModel> Projects
        {
            get => _projects;
            private set => SetProperty(ref _projects, value);
        }

        public ProjectViewModel ProjectSelected
        {
            get => _projectSelected;
            set => SetProperty(ref _projectSelected, value);
        }

        /// <summary>
        /// False while the add tile is selected, since that entry has no project to rename or
        /// delete.
        /// </summary>
        public bool IsContextMenuEnabled => ProjectSelected is not AddProjectViewModel;

        public ObservableCollection<Common.UI.Interfaces.MenuItems.ICommonMenuItem> ProjectsContextMenuItems => _contextMenuItems;

        /// <summary>
        /// Assigned from outside; this class never sets or invokes it.
        /// </summary>
        public DelegateCommand<List<string>> OpenDraggedImagesCommand { get; set; }

        #region Commands

        public DelegateCommand SelectProjectCommand => _selectProjectCommand
            ?? (_selectProjectCommand = new DelegateCommand(SelectProjectCommandExecute, SelectProjectCommandCanExecute));

        public DelegateCommand ContextMenuOpeningCommand => _contextMenuOpeningCommand
           ?? (_contextMenuOpeningCommand = new DelegateCommand(ContextMenuOpeningCommandExecute));

        public DelegateCommand RenameCommand => _renameCommand
                   ?? (_renameCommand = new DelegateCommand(RenameCommandExecute, RenameCommandCanExecute));

        public DelegateCommand DeleteCommand => _deleteCommand
            ?? (_deleteCommand = new DelegateCommand(DeleteCommandExecute, DeleteCommandCanExecute));

        public DelegateCommand<MouseButtonEventArgs> OnDoubleClickRenameProjectCommand => _onDoubleClickRenameProjectCommand
            ?? (_onDoubleClickRenameProjectCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleClickRenameCommandExecute, DoubleClickRenameCommandCanExecute));

        #endregion

        #region .ctor

        public ProjectsViewModel(
            ProjectsStorage projectsStorage,
            NavigationProjectsManager navigationProjectsManager,
            IDialogCreator dialogCreator,
            IDAMCatalogPathsProvider catalogPathsProvider,
            CatalogOperationsManager catalogOperationsManager,
            ICacheManager cacheManager,
            INodeManager nodeManager,
            IImageImportingManager imageImportingManager)
        {
            _catalogPathsProvider = catalogPathsProvider;
            _catalogOperationsManager = catalogOperationsManager;
            _cacheManager = cacheManager;
            _projectsStorage = projectsStorage;
            _dialogCreator = dialogCreator;
            _navigationProjectsManager = navigationProjectsManager;
            _nodeManager = nodeManager;
            _imageImportingManager = imageImportingManager;

            // Handlers are assigned onto a process-wide mediator, so each new instance overwrites
            // the handlers of the previous one.
            ProjectsCommandManager projectsCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ProjectsCommand;

            projectsCommands.CreateProject.ActionExecute = CreateProjectCommandExecute;
            projectsCommands.CreateProject.FunctionCanExecute = CreateProjectCommandCanExecute;
            projectsCommands.SelectProject.ActionExecute = SelectProjectCommandExecute;
            projectsCommands.SelectProject.FunctionCanExecute = SelectProjectCommandCanExecute;
            projectsCommands.DeleteProject.ActionExecute = DeleteCommandExecute;
            projectsCommands.DeleteProject.FunctionCanExecute = DeleteCommandCanExecute;

            // The readonly field is still null at this point, so the menu is always built here;
            // building it also creates RenameCommand and DeleteCommand.
            if (_contextMenuItems == null)
            {
                _contextMenuItems = GetContextMenu();
            }

            _projectsComparer = new ProjectsComparer();
        }

        #endregion

        #region INavigateAware

        public void OnNavigateTo()
        {
            // Projects is null only before the first navigation, so the list is built and
            // ProjectAdded is subscribed exactly once.
            if (Projects == null)
            {
                AddProjectViewModel addProjectViewModel = new AddProjectViewModel(_projectsStorage, _navigationProjectsManager, _dialogCreator);
                // One tile per stored project, kept in order by _projectsComparer.
                Projects = new SortedObservableCollection<ProjectViewModel>(
                    _projectsStorage.Projects.Select(project => new ProjectViewModel(project, _navigationProjectsManager)), _projectsComparer);
                // The add tile sits at index 0; OnProjectAdded inserts at index 1 and
                // CreateProjectCommandExecute reads the first item, and both depend on this
                // position.
                Projects.Insert(0, addProjectViewModel);

                _projectsStorage.ProjectAdded += OnProjectAdded;
            }
            else
            {
                // Returning to the screen refreshes the existing tiles instead of rebuilding them,
                // so the tile instances and their selection survive.
                UpdateProjects();
            }
        }

        public void OnNavigateFrom()
        {
        }

        #endregion

        private void UpdateProjects()
        {
            // Only the selected tile reloads its thumbnails, while every tile re-raises ImageCount
            // and InfoText.
            ProjectSelected?.UpdatePreviews();
            Projects?.ForEachNullSafe(project => project.UpdateProject());
            // Runs after every tile has raised its changes.
            Projects.Refresh();
        }

        private ObservableCollection<Common.UI.Interfaces.MenuItems.ICommonMenuItem> GetContextMenu()
        {
            return new ObservableCollection<Common.UI.Interfaces.MenuItems.ICommonMenuItem>()
            {
                new SelectableMenuItem(RenameMenuTitle.Translate(), RenameCommand),
                new SelectableMenuItem(DeleteMenuTitle.Translate(), DeleteCommand),
            };
        }

        private void CreateProjectCommandExecute()
        {
            // Delegates to the add tile's own command; it does nothing if the first item is not an
            // AddProjectViewModel.
            if (Projects.FirstOrDefault() is AddProjectViewModel addProjectViewModel)
            {
                addProjectViewModel.CreateProjectCommand.Execute();
            }
        }

        /// <summary>
        /// Enabled only while the projects screen is the current module, because the handler can
        /// also be reached through the shared mediator.
        /// </summary>
        private bool CreateProjectCommandCanExecute() =>
            NavigationManager.Instance.IsCurrentModule(Common.Infrastructure.Enums.NavigationToViewEnum.ProjectsViewModel);

        private void OnProjectAdded(Project project)
        {
            ProjectViewModel projectViewModel = new ProjectViewModel(project, _navigationProjectsManager);
            // Index 1 places the new project directly after the add tile at index 0.
            Projects.Insert(1, projectViewModel);
            // The new project becomes the selection, which a later SelectProjectCommand would
            // open.
            ProjectSelected = projectViewModel;
        }

        private void ContextMenuOpeningCommandExecute()
        {
            // Menu items re-query CanExecute when the menu opens; nothing else in this class
            // raises CanExecuteChanged when the selection changes.
            ProjectsContextMenuItems?.ForEachNullSafe(x => x.RaiseCanExecuteChanged());
        }

        private bool SelectProjectCommandCanExecute()
        {
            // Exactly one selected tile is required; if Projects is null, the comparison is null
            // == 1, which is false.
            return Projects?.Where(project => project.IsSelected).Count() == 1;
        }

        private void SelectProjectCommandExecute()
        {
            if (ProjectSelected != null)
            {
                // The storage selection is skipped for an empty path, but SelectAsync still runs.
                if (!string.IsNullOrEmpty(ProjectSelected.ProjectPath))
                {
                    _projectsStorage.SelectProject(ProjectSelected.ProjectPath);
                }
                // SelectAsync is async void, so this returns before the project has opened.
                ProjectSelected.SelectAsync();
            }
        }

        #region RenameCommand

        private bool RenameCommandCanExecute()
        {
            IEnumerable<ProjectViewModel> selectedProjects = GetSelectedProjects();
            if (selectedProjects == null)
            {
                return false;
            }

            // The add tile is already filtered out, so selecting only the add tile gives zero and
            // disables rename.
            return selectedProjects.Count() == 1;
        }

        private async void RenameCommandExecute()
        {
            ProjectViewModel projectsToRename = GetSelectedProjects().FirstOrDefault();
            if (projectsToRename != null)
            {
                // The previous Name is captured so it can be restored if storage rejects the
                // rename.
                string oldName = projectsToRename?.Name;
                // Waits for the inline edit to finish; an empty result means the edit was
                // cancelled or left blank, and nothing is renamed.
                string newName = await projectsToRename.RenameAsync();
                if (!string.IsNullOrEmpty(newName))
                {
                    // Storage performs the actual rename; a false result rolls the tile's Name
                    // back to the captured value.
                    bool isRenamed = _projectsStorage.RenameProject(projectsToRename.ProjectPath, newName);
                    if (!isRenamed)
                    {
                        projectsToRename.Name = oldName;
                    }
                }
            }
        }

        #endregion

        #region DoubleClickRename

        private bool DoubleClickRenameCommandCanExecute(MouseButtonEventArgs e) => RenameCommandCanExecute();

        private void DoubleClickRenameCommandExecute(MouseButtonEventArgs e)
        {
            // Only a double click starts a rename; single clicks pass through unhandled.
            if (e.ClickCount == 2)
            {
                // Tiles already in edit mode are skipped, so a double click inside the edit box
                // does not restart the session, which GetNewNameAsync would do by cancelling the
                // current one.
                ProjectViewModel selectedProject = Projects
                    ?.Where(project => project.IsSelected && !project.IsNameEditing).FirstOrDefault();
                if (selectedProject != null)
                {
                    // Marking the event handled stops it from routing further in WPF.
                    e.Handled = true;
                    RenameCommandExecute();
                }
            }
        }

        #endregion

        #region DeleteCommand

        private bool DeleteCommandCanExecute()
        {
            IEnumerable<ProjectViewModel> selectedProjects = GetSelectedProjects();
            if (selectedProjects == null)
            {
                return false;
            }

            // Any number of selected non-add tiles above zero enables delete.
            return selectedProjects.Count() > 0;
        }

        private async void DeleteCommandExecute()
        {
            // Nothing is deleted unless the dialog returns Ok.
            bool isOkay = ShowIsDeleteProjectsDialog();
            if (isOkay)
            {
                // ToList snapshots the lazy selection query before tiles are removed from
                // Projects, so enumeration does not run over a collection that is being changed.
                await DeleteProjectsAsync(GetSelectedProjects().ToList());
            }
        }

        private bool ShowIsDeleteProjectsDialog()
        {
            string title = "Delete project(s)?".Translate();
            string message = "Deleting the project(s) will also delete any associated images, but it won't affect the file on your disk.".Translate();
            var messageBoxInfo = new MessageBoxInfo(title, message, Common.Infrastructure.Enums.Dialogs.CustomMessageBoxButton.DeleteOrCancel);
            messageBoxInfo.YesButtonText = DeleteMenuTitle.Translate();
            messageBoxInfo.NoButtonText = "Cancel".Translate();
            // Shows the destructive button in red.
            messageBoxInfo.IsYesButtonRed = true;

            return _dialogCreator.TwoButtonsMessageBox.ShowDialog(messageBoxInfo) == Common.Infrastructure.Enums.Dialogs.DialogResult.Ok;
        }

        private async Task DeleteProjectsAsync(List<ProjectViewModel> projectsToDelete)
        {
            // Tiles are handled one at a time, and each catalog close is awaited before that tile
            // is removed.
            foreach (var project in projectsToDelete)
            {
                await CloseProjectAsync(project);
                Projects.Remove(project);
            }

            // Storage deletion runs on a thread-pool task after all tiles are gone and is not
            // awaited, so DeleteCommandExecute returns before it finishes.
            Task.Run(() => projectsToDelete?.ForEachNullSafe(x => _projectsStorage.DeleteProject(x.ProjectPath))).DontAwaitLogError();
        }

        private async Task CloseProjectAsync(ProjectViewModel project)
        {
            // Only a project whose catalog is currently open needs closing; other projects are
            // just removed.
            if (string.Equals(_catalogPathsProvider.CurrentCatalogFilePath, project.ProjectPath))
            {
                // Importing, the cache and folder loading are stopped first, and then the catalog
                // close is awaited.
                _imageImportingManager.StopUpdate();
                _cacheManager?.Reset();
                _nodeManager.StopLoadFolders();
                await (_catalogOperationsManager?.CloseCurrentCatalogAsync());
            }
        }

        #endregion

        private IEnumerable<ProjectViewModel> GetSelectedProjects()
        {
            // Returns null before the first navigation, and the CanExecute methods turn that into
            // false.
            if (Projects == null)
            {
                return null;
            }

            // A lazy query that is re-evaluated on each enumeration; the add tile is always
            // excluded.
            return Projects.Where(project => project.IsSelected && project is not AddProjectViewModel);
        }
    }
}
