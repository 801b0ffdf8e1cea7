/*
 * Lists the domains a user can pick, with Other as the last member.
 */
namespace TalleLin.UI.ViewModels.UserQualification;

public enum UserDomain
{
    Weddings,
    Family,
    Seniors,
    Headshots,
    Sports,
    Fashion,
    Events,
    Other
}
