/*
 * Informational privacy step with no input: a fixed translated header and description, the
 * progress indicator hidden, and canContinueByDefault passed as true.
 */
using Common.Localizer.Helpers;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
    public class LocalProcessingBenefitStepViewModel : StepViewModelBase
    {
        public override string Header => TranslatorExtension.Translate("Your data stays private");
        public override bool IsProgressVisible => false;

        public string Description => TranslatorExtension.Translate("All edits happen locally on your device. <AppName> doesn’t use your images to train AI, and you stay in full control of your files.");

        public LocalProcessingBenefitStepViewModel()
            : base(canContinueByDefault: true)
        {
        }
    }
}
