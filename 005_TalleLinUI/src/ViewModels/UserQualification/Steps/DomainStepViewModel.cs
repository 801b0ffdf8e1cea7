/*
 * Offers the eight photography domains as DomainSelectionOption items, so the wizard can cast the
 * selected option back to read its UserDomain. Unlike the informational steps, it passes
 * canContinueByDefault false.
 */
using Common.Localizer.Helpers;
using System.Collections.ObjectModel;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
    public class DomainStepViewModel : SelectionStepViewModelBase
    {
        public override string Header => TranslatorExtension.Translate("What type of photography do you mainly shoot?");
        public override string Description => TranslatorExtension.Translate("This helps us tailor tools and guidance to your style.");

        public DomainStepViewModel()
            : base(canContinueByDefault: false)
        {
            // Every domain listed here needs an entry in BeforeAfterConfigMap, because the
            // before/after step looks up the selected one through the indexer.
            Options = new ObservableCollection<SelectionOption>
            {
                new DomainSelectionOption(UserDomain.Weddings),
                new DomainSelectionOption(UserDomain.Family),
                new DomainSelectionOption(UserDomain.Seniors),
                new DomainSelectionOption(UserDomain.Headshots),
                new DomainSelectionOption(UserDomain.Sports),
                new DomainSelectionOption(UserDomain.Fashion),
                new DomainSelectionOption(UserDomain.Events),
                new DomainSelectionOption(UserDomain.Other),
            };
        }
    }
}
