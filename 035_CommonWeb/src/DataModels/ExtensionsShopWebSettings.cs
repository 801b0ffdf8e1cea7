using Common.Web.Interfaces;

namespace Common.Web.DataModels
{
    /// <summary>
    /// Settings of the extensions shop window; its page calls CefJsObjectCallBack.
    /// </summary>
    public class ExtensionsShopWebSettings : WebBrowserSettingsBase
    {
        public ExtensionsShopWebSettings(IExtensionsShowWebClient extensionsShowWebClient)
        {
            WebClient = extensionsShowWebClient;
            CefJsObjectContainer = new CefJsObjectCallBackContainer(CefJsObjectCallBack);
        }

        public IExtensionsShowWebClient WebClient { get; }

        public CefJsObjectCallBack CefJsObjectCallBack { get; } = new CefJsObjectCallBack();
    }
}
