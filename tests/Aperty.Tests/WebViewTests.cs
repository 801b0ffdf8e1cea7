/*
 * Exercises the bridge between an embedded browser page and the program, and the building of shop
 * addresses. The CefJsObject bridge turns the page's JSON arguments into calls on a callback, here
 * a recorder that writes each call as a string. The purchase test builds a WebHelper after
 * installing a fresh container as the program-wide one, so the page's user data reaches the
 * account manager and its popup close reaches the helper's delegate. The address tests use fixed
 * fake URLs so that each built query can be compared exactly.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Web.DataModels;
using Common.Web.Helpers;
using FenteNo.WebView.DataModels;
using FenteNo.WebView.Helpers;
using FenteNo.WebView.Interfaces;
using Prism.Events;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// The web helper reaches the program-wide container, so these tests run in its collection, apart
/// from other tests that set it.
/// </summary>
[Collection("IOContainer")]
public class WebViewTests
{
    /// <summary>
    /// Records every bridge call as one string, so one comparison checks both the order of the
    /// calls and their arguments.
    /// </summary>
    private sealed class Callback : ICefJsObjectCallBack
    {
        public List<string> Calls = new();

        public void HandleSetBrowserSize(int width, int height) => Calls.Add($"size {width}x{height}");

        public void OpenWebview(string url) => Calls.Add("open " + url);

        public void SetActivationResult(string param) => Calls.Add("user " + param);

        public void ClosePopup(string param) => Calls.Add("close " + param);
    }

    /// <summary>
    /// Registered in the container by CreateHelper; it only records each activation payload and
    /// completes at once.
    /// </summary>
    private sealed class Accounts : IAccountManager
    {
        public List<string> Activations = new();

        public Task UpdateActivation(string param)
        {
            Activations.Add(param);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// ExtensionsShop already carries a query, which lets the shop test show that further
    /// parameters are joined with &amp; rather than starting a new ?.
    /// </summary>
    private sealed class Urls : IOnlineUrls
    {
        public string OpenShop => "https://shop.example/open";

        public string ApertyUpdate => "https://shop.example/update";

        public string EvderiaNews => "https://news.example/news";

        public string Survey => "https://survey.example/s";

        public string AssetsShop => "https://shop.example/assets";

        public string ExtensionsShop => "https://shop.example/extensions?lang=en";

        public string MarketplaceShop => "https://shop.example/marketplace";

        public string UpgradeShop => "https://shop.example/upgrade";

        public string TermsOfUse => "https://shop.example/terms";

        public string PrivacyPolicy => "https://shop.example/privacy";
        public string GenerativeTermsOfUse => null;
        public string GenerativePrivacyPolicy => null;

        public string MenuHelpUserGuide => null;

        public string MenuHelpTermsOfUse => null;

        public string MenuHelpReleaseNotes => null;

        public string MenuHelpEvderiaBlog => null;

        public string MenuHelpContactSupport => null;

        public string MenuAccountQuickAccess => null;

        public string MenuAccountMySoftware => null;

        public string MenuAccountMySettings => null;

        public string MenuAccountContactEvderia => null;

        public string GetLutFiles => null;

        public string SupportUrl => null;

        public string MenuHelpOnboarding => null;

        public string MenuHelpShortcuts => null;

        public string ProvideFeedback => null;

        public string MembershipPromo => null;

        public string Referral => null;

        public string HowToApertyPlugin => null;
    }

    /// <summary>
    /// A new event aggregator and the given account manager are registered, and that container is
    /// made the program-wide one before the helper is built.
    /// </summary>
    private static WebHelper CreateHelper(Accounts accounts, Action<string> onClosePopup)
    {
        var container = new UnityContainer();
        container.RegisterInstance<IEventAggregator>(new EventAggregator());
        container.RegisterInstance<IAccountManager>(accounts);
        IOContainer.Init(container);

        // Only the product name and the popup-close delegate are given; the purchase test reaches
        // nothing else.
        return new WebHelper(null, null, "Aperty", onClosePopup, null, null, null, null, null, null, null, null, null, null);
    }

    [Fact]
    public void BridgeRelaysThePageCallsToTheCallback()
    {
        var callback = new Callback();
        var page = new CefJsObject(callback);

        // The size arrives as JSON and reaches the callback as two integers, while the other calls
        // pass their string through unchanged.
        page.getWindowSize("{\"width\":800,\"height\":600}");
        page.openWebview("https://shop.example/item");
        page.getUserData("{\"id\":1}");
        page.closePopup("done");

        Assert.Equal(new[] { "size 800x600", "open https://shop.example/item", "user {\"id\":1}", "close done" }, callback.Calls);
    }

    [Fact]
    public void BridgeWithoutCallbackDoesNothing()
    {
        // The test passes if no call throws: with a null callback the bridge drops each call.
        var page = new CefJsObject(null);

        page.getWindowSize("{\"width\":1,\"height\":1}");
        page.openWebview("x");
        page.getUserData("x");
        page.closePopup("x");
    }

    [Fact]
    public void PurchasePageUserDataActivatesAndItsPopupCloses()
    {
        var accounts = new Accounts();
        var closed = new List<string>();
        WebHelper helper = CreateHelper(accounts, closed.Add);

        // The browser settings for the product name expose the bridge object the page would call,
        // wired to the helper.
        var page = (CefJsObject)new WebBrowserSettings("Aperty", helper).CefJsObjectContainer.GetCefJsObject();
        // The user data reaches the account manager's activation as the raw JSON text, not parsed.
        page.getUserData("{\"licence\":\"L\"}");
        page.closePopup("purchased");

        Assert.Equal(new[] { "{\"licence\":\"L\"}" }, accounts.Activations);
        Assert.Equal(new[] { "purchased" }, closed);
    }

    [Fact]
    public void ShopAddressCarriesTheTokenAndOnlyTheGivenChoices()
    {
        var api = new EvderiaAPIHelper(new Urls());

        // The token is URL-escaped, so the space becomes %20. Checkout and category follow in that
        // order, and the null argument adds nothing.
        Assert.Equal("https://shop.example/extensions?lang=en&token=a%20b&checkout=true&category=skies",
            api.GetExtensionsShopViewUrl("a b", new Urls().ExtensionsShop, true, null, "skies"));
        Assert.Equal("https://survey.example/s?token=t", api.GetSurveyViewUrl("t"));
        // With no token and checkout false, the address comes back unchanged.
        Assert.Equal("https://shop.example/upgrade", api.GetExtensionsShopViewUrl(null, new Urls().UpgradeShop, false));
    }

    [Fact]
    public void NewsPageCallsRaiseTheWindowEvents()
    {
        // With null given, the news settings still build their own bridge and callback.
        var settings = new NewsScreenWebSettings(null);
        var page = (CefJsObjectCallBack)settings.CefJsObjectContainer.GetCefJsObject();
        var calls = new List<string>();
        settings.CefJsObjectCallBack.SetBrowserSize += (width, height) => calls.Add($"size {width}x{height}");
        settings.CefJsObjectCallBack.Close += () => calls.Add("close");

        page.getWindowSize("{\"width\":640,\"height\":480}");
        // A JSON null size raises no SetBrowserSize event, so only the first size and the close
        // are recorded.
        page.getWindowSize("null");
        page.close();

        Assert.Equal(new[] { "size 640x480", "close" }, calls);
    }
}
