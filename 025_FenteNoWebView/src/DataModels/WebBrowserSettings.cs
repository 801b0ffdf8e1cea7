/*
 * Fills the base settings for the main web window with the product name as title, a 1024×700
 * default size and a container holding the callback object.
 */
using Common.Web.DataModels;
using FenteNo.WebView.Interfaces;

namespace FenteNo.WebView.DataModels
{
    internal class WebBrowserSettings : WebBrowserSettingsBase
    {
        public WebBrowserSettings(string productName, ICefJsObjectCallBack cefJsObjectCallBack) 
        {
            Title = productName;
            CefJsObjectContainer = new CefJsObjectContainer(cefJsObjectCallBack);
            Width = 1024;
            Height = 700;
        }
    }
}
