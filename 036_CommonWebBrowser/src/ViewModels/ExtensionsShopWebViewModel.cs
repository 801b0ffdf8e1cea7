using Common.Infrastructure.Interfaces.Dialogs;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Prism.Events;

namespace Common.WebBrowser.ViewModels
{
    /// <summary>
    /// The shop window's state: the user's extensions as the shop page reads them, and whether
    /// there is a network. The page is not shown here (the browser is a stand-in that loads
    /// nothing), so nothing is bought through it and the purchase services it is given stay
    /// unused.
    /// </summary>
    public class ExtensionsShopWebViewModel : WebViewModel
    {
        public ExtensionsShopWebViewModel(
            IWebBrowserSettings settings,
            IExtensionsManager extensionsManager,
            IAssetsLoader assetsLoader,
            IEventAggregator eventAggregator,
            IDialogCreator dialogCreator,
            ILicenseChecker licenseChecker,
            string userConfigInfo,
            bool isNetworkAvailable)
            : base(settings)
        {
            UserConfigInfo = userConfigInfo;
            IsNetworkAvailable = isNetworkAvailable;
        }

        public string UserConfigInfo { get; }

        public bool IsNetworkAvailable { get; }
    }
}
