/*
 * Progress dialog whose result is tied to the migration task itself. ShowAsync completes with true
 * once that task has finished, which in turn lets the hosting window close.
 */
using System.Threading.Tasks;
using Common.MVVM;
using Common.Infrastructure.Common.Extensions;
using Common.Localizer.Helpers;

namespace TalleLin.UI.Migration.ViewModels
{
	public class ProgressMigrationViewModel : ObservableItem, IDialogView<bool>
	{
		private readonly Task _migrateTask;
		public string TopText { get; }
		public string Caption => "Please wait...".Translate();

		public string Text => "Updating your catalog to <AppName>.".Translate();

		public ProgressMigrationViewModel(Task migrateTask, string topText)
		{
			TopText = topText;
			_migrateTask = migrateTask;
		}

		public async Task<bool> ShowAsync()
		{
			// There is no close command, so the awaited migration alone decides when the dialog
			// ends.
			await _migrateTask.KeepContext();

			return true;
		}
	}
}
