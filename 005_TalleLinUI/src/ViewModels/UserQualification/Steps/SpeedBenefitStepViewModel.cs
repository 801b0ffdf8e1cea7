/*
 * Qualification step whose description inserts the previously chosen photo volume string into a
 * translated sentence.
 */
using Common.Localizer.Helpers;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
	public class SpeedBenefitStepViewModel : StepViewModelBase
	{

		public override string Header => TranslatorExtension.Translate("<AppName> users retouch portraits up to 5× faster.");

		public string Description { get; }

		public SpeedBenefitStepViewModel(string selectedPhotoVolume) : base(true)
		{
			Description = string.Format(TranslatorExtension.Translate("Save around 8 hours a week when editing {0} photos."), selectedPhotoVolume);
		}
	}
}
