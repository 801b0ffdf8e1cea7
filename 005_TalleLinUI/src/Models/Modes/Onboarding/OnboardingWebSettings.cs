/*
 * Browser settings for onboarding: the onboarding script object container and a fixed 370 by 300
 * size.
 */
using Common.Web.DataModels;

namespace TalleLin.UI.Models.Modes.Onboarding
{
    public class OnboardingWebSettings : WebBrowserSettingsBase
    {
        public OnboardingWebSettings()
        {
            CefJsObjectContainer = new OnboardingCefJsObjectContainer();
            Width = 370;
            Height = 300;
        }
    }
}
