/*
 * Holds the extensions shop window's settings: the given web client, and a container through which
 * the page's script calls this instance's own callback object.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels
{
    /// <summary>
    /// Settings of the extensions shop window; its page calls CefJsObjectCallBack.
    /// </summary>
    public class ExtensionsShopWebSettings : WebBrowserSettingsBase
    {
        public ExtensionsShopWebSettings(IExtensionsShopWebClient extensionsShopWebClient)
        {
            WebClient = extensionsShopWebClient;
            // Property initializers run before this body, so the container wraps the same object
            // the property returns.
            CefJsObjectContainer = new CefJsObjectCallBackContainer(CefJsObjectCallBack);
        }

        public IExtensionsShopWebClient WebClient { get; }

        public CefJsObjectCallBack CefJsObjectCallBack { get; } = new CefJsObjectCallBack();
    }
}
