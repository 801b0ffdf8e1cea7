/*
 * Startup failure dialog. It offers creating a new catalog through the default folder dialog and
 * has no open-catalog command. Finish forces the application to exit instead of returning the base
 * SelectExistingCatalog result.
 */
using System.Windows.Input;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Prism.Commands;
using FenteNo.DAM.Core.Managers;

namespace TalleLin.UI.Migration.ViewModels.StartupMigration
{
	internal class FailedMigrationStartupViewModel : FailedMigrationViewModel
	{
		private readonly CatalogOperationsManager _catalogOperationsManager;

		public FailedMigrationStartupViewModel(string topText, string buttonText, CatalogOperationsManager catalogOperationsManager, IOnlineUrls onlineUrls) :
			base(topText, buttonText, onlineUrls)
		{
			_catalogOperationsManager = catalogOperationsManager;
		}

		public override ICommand CreateNewCommand
		{
			get
			{
				return new DelegateCommand(OnCreateNew);
			}
		}

		public override ICommand OpenCatalogCommand => null;

		protected void OnCreateNew()
		{
			var catalogFilePath = _catalogOperationsManager.CreateCatalogPathUsingDefaultFolderDialog();

			// An empty path means the folder dialog was cancelled, so nothing closes and the user
			// can choose again.
			if (!string.IsNullOrEmpty(catalogFilePath))
			{
				MigrationResult migrationResult = new(MigrationStatus.OpenNewInNewFolder, catalogFilePath);
				CloseDialog(migrationResult);
			}
		}

		protected override void OnFinish()
		{
			// Replaces the base close, so no MigrationResult is produced from Finish.
			ApplicationHelper.ForceExit();
		}
	}
}
