/*
 * Keeps the raw UserDomain next to the translated enum name used as the title, so the wizard can
 * recover the domain from a selected option.
 */
using Common.Localizer.Helpers;

namespace TalleLin.UI.ViewModels.UserQualification
{
    public class DomainSelectionOption : SelectionOption
    {
        public UserDomain Domain { get; }

        public DomainSelectionOption(UserDomain domain)
            : base(TranslatorExtension.Translate(domain.ToString()))
        {
            Domain = domain;
        }
    }
}
