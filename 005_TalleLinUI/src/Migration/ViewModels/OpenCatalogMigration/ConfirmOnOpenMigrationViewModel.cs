/*
 * Confirmation shown when a catalog from another application is opened. Migration is inherited,
 * and Cancel closes with SelectExistingCatalog and an empty path.
 */
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Localizer.Helpers;
using FenteNo.DAM.Core.Managers;

namespace TalleLin.UI.Migration.ViewModels.OpenCatalogMigration
{
	internal class ConfirmOnOpenMigrationViewModel : ConfirmMigrationViewModel
	{
		public override string Text => "The project you're trying to access was created for other application. We'll update it to the current <AppName> version. Don’t worry, your original catalog will remain unmodified.".Translate();
		public override string ExitButtonText => "Cancel".Translate();

		/// <summary>
		/// The topText argument is passed to the base as the caption.
		/// </summary>
		public ConfirmOnOpenMigrationViewModel(CatalogOperationsManager catalogOperationsManager, string topText, string oldCatalogFolderPath) :
			base(catalogOperationsManager, topText, oldCatalogFolderPath)
		{
		}

		protected override void OnExit()
		{
			// The path is an empty string here, whereas the base failure dialog's Finish passes
			// null.
			MigrationResult migrationResult = new(MigrationStatus.SelectExistingCatalog, "");
			CloseDialog(migrationResult);
		}
	}
}
