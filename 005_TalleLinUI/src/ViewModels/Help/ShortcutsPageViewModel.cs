/*
 * Web view page that starts at the help shortcuts URL from IOnlineUrls; after the base class opens
 * a link in the external browser, the page runs OnNavigateFrom.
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

    public class ShortcutsPageViewModel : WebViewViewModel
    {
        private readonly IOnlineUrls _onlineUrls;

        [InjectionConstructor]
        public ShortcutsPageViewModel(IAccountManager accountManager,
            EvderiaAPIHelper evderiaAPIHelper, IDialogCreator dialogCreator,
            IEventAggregator eventAggregator, IOnlineUrls onlineUrls) : base(accountManager, evderiaAPIHelper, dialogCreator, eventAggregator)
        {
            _onlineUrls = onlineUrls;
        }

        public override string GetInitialWebUrl() => _onlineUrls.MenuHelpShortcuts;

        public override void OpenUrlInWebBrowser(string url)
        {
            base.OpenUrlInWebBrowser(url);
            // Called after the base call, so the link is handed off before the page's
            // navigate-from handling runs.
            OnNavigateFrom();
        }
    }
}
