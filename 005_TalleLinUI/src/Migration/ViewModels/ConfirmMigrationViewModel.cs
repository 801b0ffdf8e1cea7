/*
 * Base for the migration confirmation dialogs. Migrate proposes a target folder named after the
 * old one with "-4" appended. If that folder already exists, the user picks a catalog path through
 * a folder dialog. The dialog then closes with MigrationStatus.User and the target folder.
 * Subclasses supply the text and the exit behaviour.
 */
using System.IO;
using System.Windows.Input;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Files.Helpers;
using Prism.Commands;
using FenteNo.DAM.Core.Managers;

namespace TalleLin.UI.Migration.ViewModels
{
	public abstract class ConfirmMigrationViewModel : BaseDialogViewModel<MigrationResult>
	{
		private readonly CatalogOperationsManager _catalogOperationsManager;
		private readonly string _oldCatalogFolderPath;

		private ICommand _command;
		public abstract string Text { get; }
		public abstract string ExitButtonText { get; }

		protected ConfirmMigrationViewModel(CatalogOperationsManager catalogOperationsManager, string caption, string oldCatalogFolderPath)
		{
			_catalogOperationsManager = catalogOperationsManager;
			_oldCatalogFolderPath = oldCatalogFolderPath;
			Caption = caption;
		}

		public ICommand MigrateCommand
		{
			get
			{
				return _command ?? (_command = new DelegateCommand(OnMigrate));
			}
		}

		public string Caption { get; }

		public ICommand ExitCommand
		{
			get
			{
				// A new command is returned on each read, unlike the cached MigrateCommand.
				return new DelegateCommand(OnExit);
			}
		}

		private void OnMigrate()
		{
			// For example, "D:\Catalog" becomes "D:\Catalog-4".
			string newCatalogFolderPath = GetNewCatalogFolderPath(_oldCatalogFolderPath);
			if (Directory.Exists(newCatalogFolderPath))
			{
				string outputFileDirectory = Path.GetDirectoryName(_oldCatalogFolderPath);
				// The dialog is seeded with the next free name derived from the proposed folder,
				// inside the old folder's parent directory.
				string availableFileName = Path.GetFileName(DirectoryOperationsHelper.NextAvailableDirectoryPath(newCatalogFolderPath));
				var catalogFilePath = _catalogOperationsManager.CreateCatalogPathUsingFolderDialog(availableFileName, outputFileDirectory);
				// An empty result means the folder dialog was cancelled, so the method returns
				// without closing and the user stays on the confirmation.
				if (string.IsNullOrEmpty(catalogFilePath))
				{
					return;
				}

				// The folder that contains the chosen catalog file becomes the migration target.
				newCatalogFolderPath = Path.GetDirectoryName(catalogFilePath);
			}

			MigrationResult migrationResult = new(MigrationStatus.User, newCatalogFolderPath);
			CloseDialog(migrationResult);
		}

		protected abstract void OnExit();

		private static string GetNewCatalogFolderPath(string oldCatalogFolderPath)
		{
			return $"{oldCatalogFolderPath}-4";
		}
	}
}
