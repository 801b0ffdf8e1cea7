/*
 * Qualification step asking for the user's role. It offers four options, each with a translated
 * title, no second value and a translated description.
 */
using System.Collections.ObjectModel;
using Common.Localizer.Helpers;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
	public class TeamSizeStepViewModel : SelectionStepViewModelBase
	{
		public override string Header => TranslatorExtension.Translate("Which best describes you?");

		public override string Description => TranslatorExtension.Translate("Select one. We’ll adjust tools, tips, and recommendations to match your role."); 

		/// <summary>
		/// Passing false means Continue stays disabled until the base selection command marks one
		/// of the four options.
		/// </summary>
		public TeamSizeStepViewModel() : base(false)
		{
			Options = new ObservableCollection<SelectionOption>
			{
				new SelectionOption(
					TranslatorExtension.Translate("Photographer"),
					null,
					TranslatorExtension.Translate("Edit faster and get your time back — no more late nights fixing skin or batch edits.")),
				new SelectionOption(
					TranslatorExtension.Translate("Retoucher"),
					null,
					TranslatorExtension.Translate("Keep full control over your quality — <AppName> just speeds up your process, not your standards.")),
				new SelectionOption(
					TranslatorExtension.Translate("Agency"),
					null,
					TranslatorExtension.Translate("Deliver consistent, natural results across every project — even on tight deadlines.")),
				new SelectionOption(
					TranslatorExtension.Translate("Other"),
					null,
					TranslatorExtension.Translate("<AppName> adapts to your editing workflow so you can focus on what really matters."))
			};
		}
	}
}
