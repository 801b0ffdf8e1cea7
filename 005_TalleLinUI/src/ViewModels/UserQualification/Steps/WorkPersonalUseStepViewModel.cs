/*
 * Qualification step asking whether the app is for work or personal use. It offers two options,
 * each with a translated title, subtitle and description.
 */
using System.Collections.ObjectModel;
using Common.Localizer.Helpers;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
	public class WorkPersonalUseStepViewModel : SelectionStepViewModelBase
	{
		public override string Header => TranslatorExtension.Translate("What will you use <AppName> for?");

		/// <summary>
		/// Continue starts disabled until one option is chosen through the base selection command.
		/// </summary>
		public WorkPersonalUseStepViewModel() : base(false)
		{
			Options = new ObservableCollection<SelectionOption>
			{
				new (TranslatorExtension.Translate("Work"),
					TranslatorExtension.Translate("Editing portraits for clients or professional projects"),
					TranslatorExtension.Translate("Save hours on editing while keeping a natural look and client-ready results.")),

				new (TranslatorExtension.Translate("Personal"),
					TranslatorExtension.Translate("Enhancing photos for yourself or for fun"),
					TranslatorExtension.Translate("Edit faster and enjoy photos that look polished without extra effort.")),
			};
		}
	}
}
