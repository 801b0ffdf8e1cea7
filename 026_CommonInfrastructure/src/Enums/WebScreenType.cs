/*
 * The web screens; None is the zero value and default.
 */
namespace Common.Infrastructure.Enums
{
    public enum WebScreenType
    {
        None,
        Feedback,
        Membership,
        Onboarding,
        Referral,
        Shortcuts,
    }
}
