/*
 * Qualification step asking for weekly editing volume, with four fixed range options. The option
 * labels are not translated. Continue stays disabled until one option is picked through the base
 * selection command.
 */
using System.Collections.ObjectModel;
using Common.Localizer.Helpers;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
	public class PhotoVolumeStepViewModel : SelectionStepViewModelBase
	{

		public override string Header => TranslatorExtension.Translate("How many photos do you edit each week?");

		public override string Description => TranslatorExtension.Translate("This helps us adjust the experience to your editing volume.");

		public PhotoVolumeStepViewModel() : base(false)
		{
			Options = new ObservableCollection<SelectionOption>
			{
				new SelectionOption("<100"),
				new SelectionOption("100–500"),
				new SelectionOption("500–1,000"),
				new SelectionOption("1,000+")
			};
		}
	}
}
