using System;
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Structures.Dialog;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Infrastructure.Interfaces;
using FenteNo.UI.ViewModels.Dialogs;
using FenteNo.UI.Views.Dialogs;
using Unity;

namespace FenteNo.UI.Dialogs
{
    /// <summary>
    /// Shows the restore-from-backup dialog for a catalog, under its project's name, and answers
    /// what it ended with.
    /// </summary>
    public class RestoreFromBackupDialog : IRestoreFromBackupDialog
    {
        private readonly IDAMPathsProvider _pathsProvider;
        private readonly ProjectsStorage _projectsStorage;

        public RestoreFromBackupDialog(IDAMPathsProvider pathsProvider, ProjectsStorage projectsStorage)
        {
            _pathsProvider = pathsProvider;
            _projectsStorage = projectsStorage;
        }

        public RestoreFromBackupDialogResult ShowDialog(string catalogPath)
        {
            string projectName = _projectsStorage.Projects.FirstOrDefault(project => string.Equals(project.FullPath, catalogPath, StringComparison.OrdinalIgnoreCase))?.Name;
            // The catalog operations are resolved here: they take the catalog manager, which takes
            // this dialog.
            var viewModel = new RestoreFromBackupViewModel(_pathsProvider, IOContainer.Instance.Resolve<CatalogOperationsManager>(), catalogPath, projectName);
            new RestoreFromBackupDialogView(viewModel).ShowDialog();
            return viewModel.RestoreFromBackupDialogResult;
        }
    }
}
