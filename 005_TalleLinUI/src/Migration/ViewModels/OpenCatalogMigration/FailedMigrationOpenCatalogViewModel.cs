/*
 * Failure dialog for the open-catalog flow. It offers opening a different catalog rather than
 * creating one, so CreateNewCommand is null. OnOpen awaits the catalog manager's open dialog and
 * closes with OpenedInOtherInstance only when a catalog was actually opened. Finish is inherited.
 */
using System.Windows.Input;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;
using Prism.Commands;
using FenteNo.DAM.Core.Managers;

namespace TalleLin.UI.Migration.ViewModels.OpenCatalogMigration
{
	public class FailedMigrationOpenCatalogViewModel : FailedMigrationViewModel
	{
		private readonly CatalogOperationsManager _catalogOperationsManager;

		public FailedMigrationOpenCatalogViewModel(CatalogOperationsManager catalogOperationsManager, string topText, string buttonText, IOnlineUrls onlineUrls) :
			base(topText, buttonText, onlineUrls)
		{
			_catalogOperationsManager = catalogOperationsManager;
		}

		public override ICommand CreateNewCommand => null;

		public override ICommand OpenCatalogCommand
		{
			get
			{
				return new DelegateCommand(OnOpen);
			}
		}

		private async void OnOpen()
		{
			var isCatalogOpened = await _catalogOperationsManager.OpenCatalogWithDialogAsync().FreeContext();
			// If no catalog was opened, the dialog stays open and its result task stays pending.
			if (isCatalogOpened)
			{
				MigrationResult migrationResult = new(MigrationStatus.OpenedInOtherInstance, null);
				CloseDialog(migrationResult);
			}
		}
	}
}
