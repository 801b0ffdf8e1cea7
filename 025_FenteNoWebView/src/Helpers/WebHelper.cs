/*
 * Manages the modal web windows for purchase, license list, news, survey and the extensions,
 * marketplace and upgrade shops, and receives the calls relayed by CefJsObject. The constructor
 * builds one WebBrowserSettings around itself, so anything invoked on that settings' CefJsObject
 * comes back into this WebHelper's ICefJsObjectCallBack methods. Those methods marshal onto the
 * shared _webWindow's dispatcher or pass data on to the account manager or the close-popup
 * delegate. Each Show method reuses or creates its window through an Init method, sets a view
 * model as DataContext and blocks in ShowDialog until the window closes. The constructor also
 * subscribes to UriRequested, so published URIs are opened through UrlManager.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer;
using Common.Web.DataModels;
using Common.Web.DataModels.EvderiaAccount;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Common.WebBrowser.ViewModels;
using Common.WebBrowser.Views;
using Prism.Events;
using FenteNo.WebView.DataModels;
using FenteNo.WebView.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Unity;

namespace FenteNo.WebView.Helpers
{
    /// <summary>
    /// Each method passes its string argument on to the callback given at construction; with a null
    /// callback the calls do nothing, apart from the JSON parse in getWindowSize.
    /// </summary>
    internal class CefJsObject
    {
        private readonly ICefJsObjectCallBack _cefJsObjectCallBack;

        public CefJsObject(ICefJsObjectCallBack cefJsObjectCallBack)
        {
            _cefJsObjectCallBack = cefJsObjectCallBack;
        }

        public void getWindowSize(string param)
        {
            // The parameter is JSON for CallbackSizeDataModel, so {"Width":800,"Height":600}
            // arrives as HandleSetBrowserSize(800, 600).
            var sizeDataModel = Newtonsoft.Json.JsonConvert.DeserializeObject<CallbackSizeDataModel>(param);

            _cefJsObjectCallBack?.HandleSetBrowserSize(sizeDataModel.Width, sizeDataModel.Height);
        }

        public void openWebview(string url)
        {
            _cefJsObjectCallBack?.OpenWebview(url);
        }

        public void getUserData(string param)
        {
            _cefJsObjectCallBack?.SetActivationResult(param);
            // Only the arrival is logged, never the payload itself.
            Log.Info("getUserData: received user data");
        }

        public void closePopup(string param)
        {
            _cefJsObjectCallBack?.ClosePopup(param);
        }
    }

    public class WebHelper : ICefJsObjectCallBack
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IWebBrowserSettings _webBrowserSettings;

        private WebWindow _webWindow;
        private WebWindow _extensionsShopWindow;
        private NewsWebWindow _newsWebWindow;
        private SurveyWebWindow _surveyWebWindow;

        /// <summary>
        /// Invoked with the raw string whenever ClosePopup arrives; a null delegate makes that call
        /// a no-op.
        /// </summary>
        private readonly Action<string> _onClosePopup;

        private readonly IHardwareHelper _hardwareHelper;
        private readonly ISpecialWebHelper _specialWebHelper;
        private readonly IOnlineUrls _onlineUrls;
        private readonly IApplicationInfo _applicationInfo;
        private readonly ISurveyWebClient _surveyWebClient;
        private readonly IExtensionsShopWebClient _extensionsShopWebClient;
        private readonly INewsScreenWebClient _newsScreenWebClient;
        private readonly EvderiaAPIHelper _evderiaAPIHelper;
        private readonly IExtensionsManager _extensionsManager;
        private readonly IAssetsLoader _assetsLoader;
        private readonly IDialogCreator _dialogCreator;
        private readonly ILicenseChecker _licenseChecker;

        public WebHelper(IHardwareHelper hardwareHelper, ISpecialWebHelper specialWebHelper, string productName, Action<string> onClosePopup, IOnlineUrls onlineUrls, IApplicationInfo applicationInfo,
            ISurveyWebClient surveyWebClient, INewsScreenWebClient newsScreenWebClient, IExtensionsShopWebClient extensionsWebClient, IExtensionsManager extensionsManager, IAssetsLoader assetsLoader, EvderiaAPIHelper evderiaAPIHelper, IDialogCreator dialogCreator, ILicenseChecker licenseChecker)
        {
            _onClosePopup = onClosePopup;
            // The aggregator comes from the static EventContainer rather than from the constructor
            // parameters.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            // Passing this means the settings' callback object calls back into this instance;
            // ShowPurchase and ShowListLicenses share this single settings object.
            _webBrowserSettings = new WebBrowserSettings(productName, this);

            // Every UriRequested publication opens the URI externally for as long as this instance
            // stays subscribed.
            _eventAggregator.GetEvent<UriRequested>().Subscribe(OnUriRequested);
            _hardwareHelper = hardwareHelper;
            _specialWebHelper = specialWebHelper;
            _onlineUrls = onlineUrls;
            _applicationInfo = applicationInfo;
            _surveyWebClient = surveyWebClient;
            _newsScreenWebClient = newsScreenWebClient;
            _extensionsShopWebClient = extensionsWebClient;
            _evderiaAPIHelper = evderiaAPIHelper;
            _extensionsManager = extensionsManager;
            _assetsLoader = assetsLoader;
            _dialogCreator = dialogCreator;
            _licenseChecker = licenseChecker;
        }

        private void OnUriRequested(string uri)
        {
            OpenExternalUrl(uri);
        }

        public void ShowPurchase(string url, List<string> urlExternal)
        {
            InitWebWindow();
            // The shared settings are overwritten on each call, so the URL, script list and notify
            // list from an earlier purchase or license call never carry over.
            _webBrowserSettings.BrowserUri = url;

            _webBrowserSettings.JavaScriptList = new List<string>();
            _webBrowserSettings.UriListToNotifyOnRequest = urlExternal;

            // Unlike ShowListLicenses, the purchase view gets ActivateWebViewModel plus the
            // network state captured once at open time.
            var viewModel = new ActivateWebViewModel(_webBrowserSettings, _specialWebHelper.IsNetworkAvailable());
            _webWindow.DataContext = viewModel;

            // Published before ShowDialog, because ShowDialog does not return until the window is
            // closed.
            _eventAggregator.GetEvent<ModalWebWindowOpened>().Publish();
            _webWindow.ShowDialog();
        }

        public async Task ShowEvderiaNewsAsync(int launchNumber)
        {
            // IsChineseVersion skips the news screen before any request is made.
            if (_applicationInfo.IsChineseVersion)
            {
                return;
            }

            var data = await GetEvderiaNewsAsync(launchNumber).KeepContext();

            // A null result or one reporting IsEmpty returns without creating a window.
            if (data?.IsEmpty ?? true)
            {
                return;
            }

            InitNewsWebWindow();

            // One pixel is added to each server dimension, so a reported 800×600 opens an 801×601
            // browser.
            NewsScreenWebSettings webBrowserSettings = new NewsScreenWebSettings(_newsScreenWebClient)
            {
                BrowserUri = data.Link,

                Width = data.Width + 1,
                Height = data.Height + 1,
                JavaScriptList = new List<string>(),
                IsOpenAllUriInBrowser = true,
                HostsListToOpenInExternalBrowser = new List<string>()
            };

            // Only these two URLs are reported back on request, and the host list for the external
            // browser starts empty.
            webBrowserSettings.UriListToNotifyOnRequest = new List<string>
            {
                _onlineUrls.OpenShop,
                _onlineUrls.ApertyUpdate
            };

            var viewModel = new WebViewModel(webBrowserSettings);
            // The news settings' own callback object closes the window through the view model, not
            // through _webWindow.
            webBrowserSettings.CefJsObjectCallBack.Close += viewModel.CloseWindow;

            _newsWebWindow.DataContext = viewModel;
            _newsWebWindow.ShowDialog();
        }

        public void ShowListLicenses(string url, List<string> urlExternal)
        {
            InitWebWindow();
            _webBrowserSettings.BrowserUri = url;

            _webBrowserSettings.JavaScriptList = new List<string>();
            _webBrowserSettings.UriListToNotifyOnRequest = urlExternal;

            var viewModel = new WebViewModel(_webBrowserSettings);
            _webWindow.DataContext = viewModel;

            _eventAggregator.GetEvent<ModalWebWindowOpened>().Publish();
            _webWindow.ShowDialog();
        }


        /// <summary>
        /// Safe to call with no window ever opened; Dispatcher.Invoke runs Close on the window's
        /// own thread so callers on other threads can use it, and the inner null check re-reads the
        /// field at that moment.
        /// </summary>
        public void CloseWebWindow()
        {
            if (_webWindow == null)
            {
                return;
            }

            _webWindow.Dispatcher.Invoke(() =>
            {
                _webWindow?.Close();
            });
        }

        private async Task<ContentResponseData> GetEvderiaNewsAsync(int launchNumber)
        {
            // Offline, no request is sent and a fresh empty ContentResponseData is returned.
            if (!_specialWebHelper.IsNetworkAvailable())
            {
                return new ContentResponseData();
            }

            string getDataURL = _onlineUrls.EvderiaNews;
            string postData = GetEvderiaNewsData(launchNumber);

            return await _specialWebHelper.GetServerContentResultAsync(getDataURL, postData).FreeContext();
        }

        private void InitNewsWebWindow()
        {
            // A window that exists but is no longer visible is replaced, because a closed WPF
            // Window cannot be shown again; a visible one is reused.
            if (_newsWebWindow == null || !_newsWebWindow.IsVisible)
            {
                _newsWebWindow = new NewsWebWindow();
            }
        }

        private void InitSurveyWebWindow()
        {
            if (_surveyWebWindow == null || !_surveyWebWindow.IsVisible)
            {
                _surveyWebWindow = new SurveyWebWindow();
            }
        }

        private void InitWebWindow()
        {
            if (_webWindow == null || !_webWindow.IsVisible)
            {
                _webWindow = new WebWindow();
            }
        }

        private void InitExtensionsShopWebWindow()
        {
            if (_extensionsShopWindow == null || !_extensionsShopWindow.IsVisible)
            {
                _extensionsShopWindow = new WebWindow();
            }
        }

        private void OpenExternalUrl(string url)
        {
            UrlManager.OpenUrl(url);
        }

        void ICefJsObjectCallBack.HandleSetBrowserSize(int width, int height)
        {
            // Sizing applies only to the shared _webWindow and only when its DataContext is a
            // WebViewModel or derived type; with no window the call is ignored.
            _webWindow?.Dispatcher.Invoke(() =>
            {
                if (_webWindow.DataContext is WebViewModel viewModel)
                {
                    viewModel.SetBrowserSize(width, height);
                }
            });
        }

        void ICefJsObjectCallBack.OpenWebview(string url)
        {
            _webWindow?.Dispatcher.Invoke(() =>
            {
                if (_webWindow.DataContext is WebViewModel viewModel)
                {
                    viewModel.OpenWebview(url);
                }
            });
        }

        /// <summary>
        /// IAccountManager is resolved from the container on each call, and the raw string is
        /// passed on unparsed.
        /// </summary>
        void ICefJsObjectCallBack.SetActivationResult(string param)
        {
            IOContainer.Instance.Resolve<IAccountManager>().UpdateActivation(param);
        }

        void ICefJsObjectCallBack.ClosePopup(string param)
        {
            _onClosePopup?.Invoke(param);
        }

        /// <summary>
        /// Seven fields go into the dictionary for BuildRequestData; e.g. launch 5 becomes "5", and
        /// BundleId is cast to its integer value before being turned into a string.
        /// </summary>
        private string GetEvderiaNewsData(int launchNumber)
        {
            string serial = _hardwareHelper.GetUserHID();
            string lang = Translator.Instance.GetCurrentCulture().Name;
            string appVersion = _applicationInfo.AppVersionFull;
            string bundleId = ((int)_applicationInfo.BundleId).ToString();
            string token = _licenseChecker.GetUserToken();
            string appName = _applicationInfo.AppNameLicensing;

            var dict = new Dictionary<string, string>()
            {
                { "appVersion", appVersion },
                { "bundleId", bundleId },
                { "lang", lang },
                { "launch", launchNumber.ToString() },
                { "serial", serial },
                { "token", token },
                { "appName", appName}
            };

            return _specialWebHelper.BuildRequestData(dict);
        }

        public void ShowSurvey()
        {
            // Offline, the survey returns before any window or token is created.
            if (!_specialWebHelper.IsNetworkAvailable())
            {
                return;
            }

            InitSurveyWebWindow();
            string token = _licenseChecker.GetUserToken();
            string surveyUrl = _evderiaAPIHelper.GetSurveyViewUrl(token);

            SurveyWebSettings webBrowserSettings = new SurveyWebSettings(_surveyWebClient)
            {
                BrowserUri = surveyUrl
            };

            var viewModel = new WebViewModel(webBrowserSettings); 
            _surveyWebWindow.DataContext = viewModel;
            // Here the settings' Close event is wired straight to the window's Close, not to the
            // view model.
            webBrowserSettings.CefJsObjectCallBack.Close += _surveyWebWindow.Close;
            _surveyWebWindow.ShowDialog();
        }

        public void ShowExtensionsShop(bool withCheckout = false, bool isAssetsTab = false)
        {
            string token = _licenseChecker.GetUserToken();
            // isAssetsTab true opens AssetsShop, false opens ExtensionsShop; both go through the
            // same shop URL builder.
            string url = isAssetsTab ? _onlineUrls.AssetsShop : _onlineUrls.ExtensionsShop;

            string shopUrl = _evderiaAPIHelper.GetExtensionsShopViewUrl(token, url, withCheckout);

            ShowExtraView(shopUrl);
        }

        public void ShowMarketplaceShop(MarketplaceShopEventArgs marketplaceArgs)
        {
            string token = _licenseChecker.GetUserToken();
            // With null marketplaceArgs, both the asset GUID and the category are passed as null.
            string shopUrl = _evderiaAPIHelper.GetExtensionsShopViewUrl(token, _onlineUrls.MarketplaceShop, false, 
                marketplaceArgs?.AssetGuid, marketplaceArgs?.Category);
            
            ShowExtraView(shopUrl);
        }

        public void ShowUpgradeShop(bool withCheckout = false)
        {
            string token = _licenseChecker.GetUserToken();
            string shopUrl = _evderiaAPIHelper.GetExtensionsShopViewUrl(token, _onlineUrls.UpgradeShop, withCheckout);

            ShowExtraView(shopUrl);
        }

        private void CloseNewsScreen()
        {
            _newsWebWindow?.Dispatcher.Invoke(() =>
            {
                _newsWebWindow?.Close();
            });
        }

        private void ShowExtraView(string link)
        {
            string baseErrorMessage = "Couldn't open Extras window";
            try
            {
                // Any open news screen is closed before the shop opens.
                CloseNewsScreen();

                InitExtensionsShopWebWindow();

                // If the shop window is already visible, nothing happens and the new link is not
                // loaded into it.
                if (!_extensionsShopWindow.IsVisible)
                {
                    string token = _licenseChecker.GetUserToken();

                    var extensionsShopWebSettings = new ExtensionsShopWebSettings(_extensionsShopWebClient)
                    {
                        BrowserUri = link
                    };

                    var viewModel = new ExtensionsShopWebViewModel(extensionsShopWebSettings, _extensionsManager, 
                        _assetsLoader, _eventAggregator, _dialogCreator, _licenseChecker, _extensionsManager.GetUserConfigInfo(token), 
                        _specialWebHelper.IsNetworkAvailable());

                    _extensionsShopWindow.DataContext = viewModel;

                    // Callback events from the shop's settings go to this view model, not to the
                    // handlers in this WebHelper.
                    extensionsShopWebSettings.CefJsObjectCallBack.SetBrowserSize += viewModel.SetBrowserSize;
                    extensionsShopWebSettings.CefJsObjectCallBack.OpenWebview += viewModel.OpenWebview;
                    extensionsShopWebSettings.CefJsObjectCallBack.ClosePopup += viewModel.CloseWebview;
                    _eventAggregator.GetEvent<ModalWebWindowOpened>().Publish();
                    _extensionsShopWindow.ShowDialog();
                }
            }
            catch (ArgumentException argEx)
            {
                Log.Error($"{baseErrorMessage}. {argEx.Message}. Parameter that causes exception - {argEx.ParamName}");
            }
            catch (Exception e)
            {
                Log.Error($"{baseErrorMessage}. {e.Message}");
            }
        }
    }
}
