using System.Threading;
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Web.DataModels;
using Common.WebBrowser.ViewModels;

namespace FenteNo.UI.ViewModels.Account
{
    /// <summary>
    /// Base of the view models of the maker's web pages shown inside the program: the page's
    /// settings and web view model, the page to start at, links handed to the system's browser,
    /// and the message shown when there is no page to show.
    /// </summary>
    public abstract class EvderiaBaseWebViewModel : ObservableItem
    {
        private const int DefaultWidth = 1024;
        private const int DefaultHeight = 700;

        protected const string DefaultOfflineErrorMessage = "Unable to connect. Please check your internet connection and try again.";

        private WebViewModel _webViewModel;
        private CancellationTokenSource _troubleshootCancellationTokenSource;
        private string _errorMessage;
        private bool _canGoBack;

        protected EvderiaBaseWebViewModel(IAccountManager accountManager, IDialogCreator dialogCreator)
        {
            AccountManager = accountManager;
            DialogCreator = dialogCreator;
        }

        protected IAccountManager AccountManager { get; }

        protected IDialogCreator DialogCreator { get; }

        protected abstract string OfflineErrorMessage { get; }

        public WebBrowserSettingsBase WebBrowserSettings { get; protected set; }

        /// <summary>
        /// The page's close, size and sub-page requests reach the web view model set here.
        /// </summary>
        public WebViewModel WebViewModel
        {
            get => _webViewModel;
            protected set
            {
                if (SetProperty(ref _webViewModel, value) && value != null && WebBrowserSettings?.CefJsObjectContainer?.GetCefJsObject() is CefJsObjectCallBack callBack)
                {
                    callBack.Close += value.CloseWindow;
                    callBack.SetBrowserSize += value.SetBrowserSize;
                    callBack.OpenWebview += value.OpenWebview;
                }
            }
        }

        /// <summary>
        /// Shown instead of the page when there is none to show; null while a page is shown.
        /// </summary>
        public string ErrorMessage
        {
            get => _errorMessage;
            private set => SetProperty(ref _errorMessage, value);
        }

        public bool CanGoBack
        {
            get => _canGoBack;
            private set => SetProperty(ref _canGoBack, value);
        }

        /// <summary>
        /// Cancelled when the page is left or opened again, so a check still running for the page
        /// stops.
        /// </summary>
        protected CancellationToken TroubleshootCancellationToken => _troubleshootCancellationTokenSource?.Token ?? CancellationToken.None;

        public abstract string GetInitialWebUrl();

        /// <summary>
        /// Links the page does not open itself go to the system's browser.
        /// </summary>
        public virtual void OpenUrlInWebBrowser(string url)
        {
            UrlManager.OpenUrl(url, false, false);
        }

        /// <summary>
        /// The window's title and the size of the program's other web windows, until the page
        /// reports its own. Runs from the constructors, so it must not ask the derived page for
        /// anything; the page's address is set when it is navigated to.
        /// </summary>
        protected void InitDefaultWebBrowserSettings()
        {
            WebBrowserSettings.Title = "<AppName>".Translate();
            WebBrowserSettings.Width = DefaultWidth;
            WebBrowserSettings.Height = DefaultHeight;
        }

        /// <summary>
        /// Opens the initial page again; with no address (no web site set, or offline) the offline
        /// message is shown instead.
        /// </summary>
        protected void NavigateToInitialUrl()
        {
            CancelTroubleshootCancellationToken();
            _troubleshootCancellationTokenSource = new CancellationTokenSource();
            string url = GetInitialWebUrl();
            if (string.IsNullOrEmpty(url))
            {
                ErrorMessage = OfflineErrorMessage.Translate();
                return;
            }

            ErrorMessage = null;
            WebViewModel?.Navigate(url);
        }

        protected void CancelTroubleshootCancellationToken()
        {
            _troubleshootCancellationTokenSource?.Cancel();
            _troubleshootCancellationTokenSource?.Dispose();
            _troubleshootCancellationTokenSource = null;
        }

        protected void OnCanGoBackUpdated(bool canGoBack)
        {
            CanGoBack = canGoBack;
        }
    }
}
