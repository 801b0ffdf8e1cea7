/*
 * Startup confirmation. Besides the inherited Migrate, it offers creating a new catalog through
 * the default folder dialog, which closes with OpenNewInNewFolder and the chosen path. Quit forces
 * the application to exit.
 */
using System.Windows.Input;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using FenteNo.DAM.Core.Managers;
using Prism.Commands;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;

namespace TalleLin.UI.Migration.ViewModels.StartupMigration
{
	internal class ConfirmOnStartMigrationViewModel : ConfirmMigrationViewModel
	{
		/// <summary>
		/// Kept as a separate field because the base class field of the same name is private.
		/// </summary>
		private readonly CatalogOperationsManager _catalogOperationsManager;

		public override string Text => "In order to open your Aperty project, we'll need to update it to a newer version. Don't worry, your original catalog will remain unmodified.".Translate();

		public override string ExitButtonText => "Quit".Translate();

		public ConfirmOnStartMigrationViewModel(string caption, string oldCatalogFolderPath, CatalogOperationsManager catalogOperationsManager) :
			base(catalogOperationsManager, caption, oldCatalogFolderPath)
		{
			_catalogOperationsManager = catalogOperationsManager;
		}

		public ICommand CreateNewCommand => new DelegateCommand(OnCreateNew);

		private void OnCreateNew()
		{
			var catalogFilePath = _catalogOperationsManager.CreateCatalogPathUsingDefaultFolderDialog();
			// An empty path means the folder dialog was cancelled, so the dialog stays open.
			if (!string.IsNullOrEmpty(catalogFilePath))
			{
				MigrationResult migrationResult = new(MigrationStatus.OpenNewInNewFolder, catalogFilePath);
				CloseDialog(migrationResult);
			}
		}
		protected override void OnExit()
		{
			// CloseDialog is not called here, so the dialog's result task is left incomplete.
			ApplicationHelper.ForceExit();
		}
	}
}
