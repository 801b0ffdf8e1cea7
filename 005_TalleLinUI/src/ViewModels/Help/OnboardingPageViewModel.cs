/*
 * Web view page for the help onboarding URL that builds its own browser settings and web view
 * model. It also acts as the IOnboardingWebClient, whose ClosePopup runs CloseCommand. Opening a
 * link in the external browser also navigates away from the page.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Login.DataModels;
using Common.Login.Interfaces;
using Common.WebBrowser.ViewModels;
using Common.Web.Helpers;
using Prism.Events;
using TalleLin.UI.ViewModels.WebPromo;

namespace TalleLin.UI.ViewModels.Help
{
    using Unity;

    public class OnboardingPageViewModel : WebViewViewModel ,IOnboardingWebClient
    {
        private readonly IOnlineUrls _onlineUrls;

        [InjectionConstructor]
        public OnboardingPageViewModel(IAccountManager accountManager,
            EvderiaAPIHelper evderiaAPIHelper, 
            IDialogCreator dialogCreator,
            IEventAggregator eventAggregator, 
            IOnlineUrls onlineUrls): base(accountManager, evderiaAPIHelper, dialogCreator, eventAggregator)
        {
            _onlineUrls = onlineUrls;
            
            // The order matters: the settings object receives this page, defaults are applied to
            // it, and only then is it handed to the new WebViewModel.
            WebBrowserSettings = new OnboardingWebViewWebSettings(this);
            InitDefaultWebBrowserSettings();

            WebViewModel = new WebViewModel(WebBrowserSettings, null);
        }

        public override string GetInitialWebUrl() => _onlineUrls.MenuHelpOnboarding;

        public override void OpenUrlInWebBrowser(string url)
        {
            base.OpenUrlInWebBrowser(url);
            OnNavigateFrom();
        }

        /// <summary>
        /// Lets anything holding this page as an IOnboardingWebClient close it through the same
        /// CloseCommand.
        /// </summary>
        public void ClosePopup() => CloseCommand.Execute();
    }
}
