using Common.Web.Interfaces;

namespace Common.Web.DataModels
{
    /// <summary>
    /// Settings of the news screen window; its page calls CefJsObjectCallBack.
    /// </summary>
    public class NewsScreenWebSettings : WebBrowserSettingsBase
    {
        public NewsScreenWebSettings(INewsScreenWebClient newsScreenWebClient)
        {
            WebClient = newsScreenWebClient;
            CefJsObjectContainer = new CefJsObjectCallBackContainer(CefJsObjectCallBack);
        }

        public INewsScreenWebClient WebClient { get; }

        public CefJsObjectCallBack CefJsObjectCallBack { get; } = new CefJsObjectCallBack();
    }
}
