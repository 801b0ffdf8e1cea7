/*
 * Empty class; one instance of it is handed out as the onboarding page's script object.
 */
namespace TalleLin.UI.Models.Modes.Onboarding
{
    internal class OnboardingCefJsObject
    {
    }
}
