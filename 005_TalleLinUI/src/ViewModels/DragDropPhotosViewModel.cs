/*
 * Backs the drag-and-drop start screen: it shows translated header texts, reads the current
 * project from ProjectsStorage on each navigation to the screen, and turns dropped file paths into
 * an open request. When images are dropped and no project is current, NavigationProjectsManager
 * first creates the next catalog and ProjectsStorage registers a project for it. The file list
 * then goes to the shared open-dragged-images command taken from the command mediator. Another
 * command opens the plugin help page, and the import and plugin-install view models are exposed
 * for binding.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.UI.ViewModels.Plugin;
using TalleLin.UI.ViewModels.LeftPanel.Import;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleLin.UI.ViewModels
{
    public class DragDropPhotosViewModel : ObservableItem, INavigateAware
    {
        private readonly ProjectsStorage _projectsStorage;
        private readonly NavigationProjectsManager _navigationProjectsManager;
        private readonly IOnlineUrls _onlineUrls;
        private Project _project;
        private DelegateCommand<List<string>> _addDraggedImagesCommand;
        private DelegateCommand<List<string>> _openDraggedImagesCommand;
        /// <summary>
        /// Translated once when the view model is built, while the header strings below are
        /// translated again on every read.
        /// </summary>
        private readonly string _emptyProjectDescription = TranslatorExtension.Translate("Minimum image size: 256 × 256 px");
        private DelegateCommand _openHelpCommand;
        private InstallPluginViewModel _installPluginViewModel;
        private ImportViewModel _importViewModel;

        public string Header => TranslatorExtension.Translate("Use <AppName> as a standalone");
        public string PluginHeader => TranslatorExtension.Translate("Use <AppName> as a plugin");
        public string HeaderDescription => TranslatorExtension.Translate("Drag & drop images here or click 'Upload'");
        public string PluginHeaderDescription => TranslatorExtension.Translate("Launch <AppName> directly from Adobe Lightroom Classic or Photoshop – no file export needed.");
        public string PluginLink => TranslatorExtension.Translate("How to use <AppName> as a plugin");
        public ImportViewModel ImportViewModel
        {
            get => _importViewModel;
            set => SetProperty(ref _importViewModel, value);
        }

        public Project Project
        {
            get { return _project; }
            set { SetProperty(ref _project, value); }
        }

        /// <summary>
        /// Derived from Project, so code that changes Project raises this change itself, as
        /// OnNavigateTo and AddDraggedImagesExecutedAsync do.
        /// </summary>
        public bool IsProjectExist => Project is not null;

        public string EmptyProjectDescription => _emptyProjectDescription;

        /// <summary>
        /// Created on first read and then reused. The async lambda becomes a void-returning action,
        /// so Execute returns at the first await and the drop work carries on after it.
        /// </summary>
        public DelegateCommand<List<string>> AddDraggedImagesCommand => _addDraggedImagesCommand ??
                                                              (_addDraggedImagesCommand =
                                                                new DelegateCommand<List<string>>(async (List<string> list) => await AddDraggedImagesExecutedAsync(list)));
        public DelegateCommand OpenHelpCommand => _openHelpCommand ??= new DelegateCommand(OpenHelpCommandExecute);
        public InstallPluginViewModel InstallPluginViewModel { get => _installPluginViewModel; private set => SetProperty(ref _installPluginViewModel,value); }

        public DragDropPhotosViewModel(ProjectsStorage projectsStorage, NavigationProjectsManager navigationProjectsManager, InstallPluginViewModel installPluginViewModel, IOnlineUrls onlineUrls)
        {
            _projectsStorage = projectsStorage;
            _navigationProjectsManager = navigationProjectsManager;
            _onlineUrls = onlineUrls;
            // Resolved once here, so every drop is opened through this one mediator command rather
            // than by this class.
            _openDraggedImagesCommand = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().DamFilesCommands.OpenDraggedImages.ToDelegateCommand();
            InstallPluginViewModel = installPluginViewModel;
            ImportViewModel = new(true);
        }

        public void OnNavigateTo()
        {
            // Re-read on every navigation rather than cached, so the screen reflects what
            // ProjectsStorage holds at that moment.
            Project = _projectsStorage.CurrentProject;
            RaisePropertyChanged(nameof(IsProjectExist));
        }

        public void OnNavigateFrom()
        {
        }

        private async Task AddDraggedImagesExecutedAsync(List<string> files)
        {
            // Example: dropping three files with no current project creates the next catalog, adds
            // a project named by GetNextAvailableName, sets Project, and then opens the three
            // files in it.
            if (!IsProjectExist)
            {
                var nextCatalog = await _navigationProjectsManager.CreateNextCatalogAsync();
                Project = _projectsStorage.AddProject(nextCatalog, _projectsStorage.GetNextAvailableName());
            }
            // Checked again rather than assumed, so the files are opened only if a project is set
            // after the step above.
            if (IsProjectExist)
            {
                _openDraggedImagesCommand.Execute(files);
            }
            RaisePropertyChanged(nameof(IsProjectExist));
        }

        private void OpenHelpCommandExecute() => UrlManager.OpenUrl(_onlineUrls.HowToApertyPlugin, false, false);
    }
}
