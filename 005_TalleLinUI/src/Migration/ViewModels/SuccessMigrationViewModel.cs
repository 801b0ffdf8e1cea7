/*
 * Success dialog that shows where the new catalog is. "Start using" completes the dialog with
 * true.
 */
using System.Windows.Input;
using Common.Localizer.Helpers;
using Prism.Commands;

namespace TalleLin.UI.Migration.ViewModels
{
	public class SuccessMigrationViewModel : BaseDialogViewModel<bool>
	{
		private ICommand _command;

		public string Caption => "Update successfully completed".Translate();

		public string Text => "Your new <AppName> catalog is located here:".Translate();

		public string TopText { get; }

		public string CatalogPath { get; }

		/// <summary>
		/// Cached so that repeated binding reads get the same command.
		/// </summary>
		public ICommand StartUsingCommand => _command ?? (_command = new DelegateCommand(OnStartUsingCommand));

		public SuccessMigrationViewModel(string catalogFilePath, string topText)
		{
			TopText = topText;
			CatalogPath = catalogFilePath;
		}

		private void OnStartUsingCommand()
		{
			CloseDialog(true);
		}
	}
}
