using Common.Login.Interfaces;
using Common.Web.DataModels;

namespace Common.Login.DataModels
{
    /// <summary>
    /// Settings of the onboarding page; the page's closePopup call closes it through its host.
    /// </summary>
    public class OnboardingWebViewWebSettings : WebBrowserSettingsBase
    {
        public OnboardingWebViewWebSettings(IOnboardingWebClient onboardingWebClient)
        {
            WebClient = onboardingWebClient;
            CefJsObjectCallBack.ClosePopup += _ => WebClient.ClosePopup();
            CefJsObjectContainer = new CefJsObjectCallBackContainer(CefJsObjectCallBack);
        }

        public IOnboardingWebClient WebClient { get; }

        public CefJsObjectCallBack CefJsObjectCallBack { get; } = new CefJsObjectCallBack();
    }
}
