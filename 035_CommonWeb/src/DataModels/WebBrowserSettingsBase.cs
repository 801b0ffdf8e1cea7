using System.Collections.Generic;
using Common.Web.Interfaces;

namespace Common.Web.DataModels
{
    /// <summary>
    /// What a web window shows and how: the page, the window's title and size, and which
    /// addresses the page may not open inside it.
    /// </summary>
    public abstract class WebBrowserSettingsBase : IWebBrowserSettings
    {
        public string Title { get; set; }

        public string BrowserUri { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public List<string> JavaScriptList { get; set; } = new List<string>();

        /// <summary>
        /// Addresses that are reported (UriRequested) instead of opened in the window.
        /// </summary>
        public List<string> UriListToNotifyOnRequest { get; set; } = new List<string>();

        /// <summary>
        /// When set, every address the page opens goes to the system's browser.
        /// </summary>
        public bool IsOpenAllUriInBrowser { get; set; }

        public List<string> HostsListToOpenInExternalBrowser { get; set; } = new List<string>();

        public BaseCefJsObjectContainer CefJsObjectContainer { get; protected set; }
    }
}
