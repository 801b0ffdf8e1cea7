/*
 * Implements IMigrationDialog by showing view models in a StartupMigrationWindow. Subclasses
 * provide the confirmation and failure dialogs, and this base provides the success and progress
 * dialogs. The progress dialog appears only if the migration is still running after 600 ms. Each
 * shown dialog closes its window when it ends, so the next dialog gets a fresh window.
 */
using System;
using System.Threading.Tasks;
using TalleLin.UI.Migration.MigrationWindows;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Interfaces.Migration;
using TalleLin.UI.Migration.ViewModels;

namespace TalleLin.UI.Migration
{
	public abstract class WindowMigrationDialog : IMigrationDialog
	{
		/// <summary>
		/// Static, so one window reference is shared by every instance of the dialog.
		/// </summary>
		private static StartupMigrationWindow _startupMigrationWindow;

		protected string TopText { get; private set; }

		protected WindowMigrationDialog(string topText)
		{
			TopText = topText;
		}

		public abstract Task<MigrationResult> ShowConfirmMigrationAsync(string oldFolderPath);

		public Task ShowMigrationSuccessAsync(string catalogFilePath)
		{
			var successMigrationViewModel = new SuccessMigrationViewModel(catalogFilePath, TopText);
			return ShowDialogAsync(successMigrationViewModel);
		}

		public async Task ShowProgressAsync(Task migrateTask)
		{
			// A migration that completes within this delay never opens a progress window.
			await Task.Delay(600).KeepContext();
			if (migrateTask.IsCompleted)
			{
				// Awaited even though it has completed, so its outcome still reaches the caller.
				await migrateTask.KeepContext();
			}
			else
			{
				var progressMigrationViewModel = new ProgressMigrationViewModel(migrateTask, TopText);
				await ShowDialogAsync(progressMigrationViewModel).KeepContext();
			}
		}

		public abstract Task<MigrationResult> ShowMigrationFailedAsync();

		protected static async Task<T> ShowDialogAsync<T>(IDialogView<T> dialogViewModel)
		{
			_startupMigrationWindow = _startupMigrationWindow ?? new StartupMigrationWindow();
			var result = await _startupMigrationWindow.ShowDialogAsync(dialogViewModel).KeepContext();
			// Cleared because the window closes itself once the dialog ends, and a closed WPF
			// window cannot be shown again.
			_startupMigrationWindow = null;
			return result;
		}
	}
}
