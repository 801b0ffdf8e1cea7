/*
 * Base for the migration failure dialogs. It provides a translated caption and support text, plus
 * a support link taken from IOnlineUrls and opened through UrlManager. Finish closes with
 * SelectExistingCatalog and a null path by default. Subclasses supply the create-new and
 * open-catalog commands.
 */
using System.Windows.Input;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Prism.Commands;

namespace TalleLin.UI.Migration.ViewModels
{
	public abstract class FailedMigrationViewModel : BaseDialogViewModel<MigrationResult>
	{
		private readonly IOnlineUrls _onlineUrls;

		protected FailedMigrationViewModel(string topText, string buttonText, IOnlineUrls onlineUrls)
		{
			TopText = topText;
			ButtonText = buttonText;
			_onlineUrls = onlineUrls;
		}

		public string Caption => "Unable to update your Aperty project".Translate();

		public string TopText { get; }

		public abstract ICommand CreateNewCommand { get; }

		public abstract ICommand OpenCatalogCommand { get; }

		public string ButtonText { get; private set; }

		public ICommand FinishCommand
		{
			get
			{
				return new DelegateCommand(OnFinish);
			}
		}

		public string SupportText => "Please, contact the support team.".Translate();

		public string SupportUrl => _onlineUrls.SupportUrl;

		/// <summary>
		/// A new command is built on each read, and it reads SupportUrl at the moment it runs.
		/// </summary>
		public ICommand SupportCommand => new DelegateCommand(() => UrlManager.OpenUrl(SupportUrl, false, false));

		/// <summary>
		/// Virtual so that a subclass can replace the default close, for example by ending the
		/// application.
		/// </summary>
		protected virtual void OnFinish()
		{
			MigrationResult migrationResult = new(MigrationStatus.SelectExistingCatalog, null);
			CloseDialog(migrationResult);
		}
	}
}
