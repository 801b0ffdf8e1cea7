/*
 * Web view page that loads the feedback URL from IOnlineUrls; when a link is opened in the
 * external browser, it also leaves the page by calling OnNavigateFrom.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Web.Helpers;
using Prism.Events;
using TalleLin.UI.ViewModels.WebPromo;

namespace TalleLin.UI.ViewModels.Help
{
    using Unity;

    public class FeedbackPageViewModel : WebViewViewModel
    {
        private readonly IOnlineUrls _onlineUrls;

        [InjectionConstructor]
        public FeedbackPageViewModel(IAccountManager accountManager,
            EvderiaAPIHelper evderiaAPIHelper, IDialogCreator dialogCreator,
            IEventAggregator eventAggregator, IOnlineUrls onlineUrls) : base(accountManager, evderiaAPIHelper, dialogCreator, eventAggregator)
        {
            _onlineUrls = onlineUrls;
        }

        public override string GetInitialWebUrl() => _onlineUrls.ProvideFeedback;

        public override void OpenUrlInWebBrowser(string url)
        {
            base.OpenUrlInWebBrowser(url);
            // Runs after the base call, so the URL is handed off before the page's navigate-from
            // handling.
            OnNavigateFrom();
        }
    }
}
