/*
 * A placeholder tile in the project list that creates a project when its command runs. The command
 * asks the user for a name, creates the next catalog, registers a project at that catalog's path
 * and opens the photo drop screen. The base class gets an empty Project so it has a model to wrap
 * before any real project exists.
 */
using Prism.Commands;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models.Projects;
using Common.Infrastructure.Interfaces.Dialogs;
using System;
using Common.Localizer.Helpers;

namespace FenteNo.DAM.Gallery.ViewModels;

public class AddProjectViewModel : ProjectViewModel
{
	private readonly ProjectsStorage _projectsStorage;
	private readonly IDialogCreator _dialogCreator;
	private readonly NavigationProjectsManager _navigationProjectsManager;
	private DelegateCommand _createProjectCommand;

	/// <summary>
	/// The tile has no stored edit date, so it reports the current time on each read.
	/// </summary>
	public override DateTime LastEditDate => DateTime.Now;

	public override string InfoText => "Click to create new project".Translate();

	public DelegateCommand CreateProjectCommand =>
		_createProjectCommand ?? (_createProjectCommand = new DelegateCommand(CreateProjectCommandExecute));

	public AddProjectViewModel(ProjectsStorage projectsStorage, NavigationProjectsManager navigationProjectsManager, IDialogCreator dialogCreator)
		: base(new Project(string.Empty, string.Empty), navigationProjectsManager)
	{
		Name = "Create Project".Translate();

		_navigationProjectsManager = navigationProjectsManager;
		_projectsStorage = projectsStorage;
		_dialogCreator = dialogCreator;
	}

	/// <summary>
	/// Selecting the tile does nothing; only CreateProjectCommand acts.
	/// </summary>
	public override void SelectAsync()
	{
		/*NOP*/
	}

	private async void CreateProjectCommandExecute()
	{
		// The suggested name comes from storage. A cancelled or empty answer ends the command
		// before any catalog is created.
		string projectName = _dialogCreator.GetNewProjectName(_projectsStorage.GetNextAvailableName());

		if (string.IsNullOrEmpty(projectName))
		{
			return;
		}

		// The catalog is created first because its path is the key that AddProject stores for the
		// new project.
		string catalogPath = await _navigationProjectsManager.CreateNextCatalogAsync();
		_projectsStorage.AddProject(catalogPath, projectName);
		await _navigationProjectsManager.NavigateToDragDropPhotosAsync();
	}
}
