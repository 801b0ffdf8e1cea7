/*
 * Opening step of the qualification flow. It shows translated welcome texts and hides the progress
 * indicator. Continue is enabled from the start.
 */
using Common.Localizer.Helpers;
using Prism.Commands;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
	public class WelcomeStepViewModel : StepViewModelBase
	{
		public override string Header => TranslatorExtension.Translate("Welcome to <AppName>.");

		public override bool IsProgressVisible => false;

		public string AdditionalHeader => TranslatorExtension.Translate("Let’s tailor the app to your workflow.");

		public string Description => TranslatorExtension.Translate("This quick setup takes about 2 minutes and helps you get faster results from the start.");

		public DelegateCommand StartCommand { get; }

		public DelegateCommand SkipCommand { get; }

		/// <summary>
		/// Both commands come from the caller, so this step decides nothing about what starting or
		/// skipping does.
		/// </summary>
		public WelcomeStepViewModel(DelegateCommand startCommand, DelegateCommand skipCommand) : base(true)
		{
			StartCommand = startCommand;
			SkipCommand = skipCommand;
		}
	}
}
